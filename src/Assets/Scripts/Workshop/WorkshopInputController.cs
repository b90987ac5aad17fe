/*
 * Polls mouse and keyboard once per frame through a callback that Init registers with
 * FrameManager, and runs a small state machine over CursorPhase: Free handles hover, clicks and
 * the context menu, Draging moves items with the pointer, and Drawing shows a selection rectangle
 * while Ctrl and the left button are held. Hover and rectangle selection both test each item's
 * renderer bounds against the bounds of the cursor zone sprite. Hover, selection and drag state
 * live in each item's GetData(), so WorkshopSceneItemController and the window code read the same
 * flags. Init must run first because every other method uses the sprites it loads, and the loop
 * unregisters itself once that sprite is gone. DragNewObject lets other code put freshly spawned
 * items straight into Draging.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Npc;

using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;
using FrameManager = Assets.Scripts.Core.FrameManager;

namespace Assets.Scripts.Workshop
{
    public class WorkshopInputController
    {
        /// <summary>
        /// World point where rectangle drawing began; set on entering Drawing and used by
        /// ShowDrawRect as the sprite's anchor.
        /// </summary>
        static Vector2 _startDrawPoint;
        /// <summary>
        /// Rectangle size; y is start minus current, so dragging downward gives a positive height.
        /// </summary>
        static Vector2 _selectZoneSize;

        public enum CursorPhaseE
        {
            Free,
            Locked,
            Drawing,
            Draging
        }

        /// <summary>
        /// ShowDrawRect, HideDrawRect and FinishDrawingAction are instance methods reached through
        /// this single instance, while all the state they touch is static.
        /// </summary>
        static readonly WorkshopInputController _instance = new WorkshopInputController();


        public static CursorPhaseE CursorPhase = CursorPhaseE.Free;


        /// <summary>
        /// In Free this sprite follows the pointer and serves as the hover probe; in Drawing it is
        /// the visible selection rectangle.
        /// </summary>
        static tk2dSlicedSprite _cursorZoneSprite;
        static tk2dSprite _cursorSprite;

        static Ray _ray;
        /// <summary>
        /// One-shot flag: the next UpdateControll pass clears it and returns without reading input.
        /// </summary>
        static bool _skipUpdate;

        public static WorkshopInputController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Loads both sprites before HideDrawRect and the frame callback run, since both
        /// dereference _cursorZoneSprite.
        /// </summary>
        public static void Init()
        {

            _cursorZoneSprite = GameObjectManager.GOManager.LoadFromResources("Workshop/WSZoneSprite", null).GetComponent<tk2dSlicedSprite>();
            _cursorSprite = GameObjectManager.GOManager.LoadFromResources("Workshop/WSCursor", null).GetComponent<tk2dSprite>();

            CursorPhase = CursorPhaseE.Free;

            _cursorSprite.gameObject.SetActive(false);

            _instance.HideDrawRect();

            FrameManager.FrameCreator.AddNormal(UpdateControll);
    

        }

        /// <summary>
        /// Converts the screen pointer to world space through the main camera; the cast to Vector2
        /// drops z.
        /// </summary>
        public static Vector2 GetMousePosition()
        {
            var mpos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            return mpos;
        }

        /// <summary>
        /// Marks at most one item hovered: the first one in list order whose bounds overlap the
        /// zone. haveBreak clears hover on every later overlapping item, so with A before B both
        /// under the cursor, only A is hovered. The zone box is given a depth of 1000 so that z
        /// differences do not block an overlap.
        /// </summary>
        static void UpdateSelectionRay()
        {
            var haveBreak = false;
            WorkshopController.GetItemsList().ForEach(e =>
            {
                var center = (Vector2)_cursorZoneSprite.renderer.bounds.center;
                var size = new Vector3(_cursorZoneSprite.renderer.bounds.size.x, _cursorZoneSprite.renderer.bounds.size.y, 1000);
                var b = new Bounds(center, size);

                if(e.GetRendererObject().renderer.bounds.Intersects(b) && !haveBreak)
                {
                    e.SetHovered(e.GetRendererObject().renderer.bounds.Intersects(b));
                    haveBreak = true;
                }
                else
                {
                    e.SetHovered(false);
                }
     
            });
        }


        static void UpdateControll()
        {
            // The editor's scene has ended (its cursor went with it): the loop ends too.
            if (_cursorZoneSprite == null)
            {
                FrameManager.FrameCreator.RemoveNormal(UpdateControll);
                return;
            }

            if(_skipUpdate)
            {
                _skipUpdate = false;
                return;
            }

            bool lmdown = Input.GetMouseButtonDown(0);
            bool lmup = Input.GetMouseButtonUp(0);
            bool rmdown = Input.GetMouseButtonDown(1);
            bool rmup = Input.GetMouseButtonUp(1);

            // True on the frame the middle button is released.
            bool mmdown = Input.GetMouseButtonUp(2);
            bool lmhold = Input.GetMouseButton(0);


            bool lctrl = Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl);
            bool shift = Input.GetKey(KeyCode.LeftShift)  || Input.GetKey(KeyCode.RightShift);

            bool del = Input.GetKey(KeyCode.Delete) || Input.GetKey(KeyCode.Backspace);
            // Ctrl plus a held left button both starts and continues rectangle drawing.
            var inverseSelect = lmhold && lctrl;

            // Runs in every phase and on each frame the key is held: the selected items are
            // destructed through a ToList copy, then removed from the shared list.
            if(del)
            {
                WorkshopController.GetItemsList().Where(e => e.GetData().IsSelected).ToList().ForEach(e => { e.Destruct();  });
                WorkshopController.GetItemsList().RemoveAll(e => e.GetData().IsSelected);
            }

            if (CursorPhase == CursorPhaseE.Free)
            {
                _cursorZoneSprite.transform.position = GetMousePosition();

                // While Ctrl+LMB is held, hover stays frozen so the hovered item is not changed by
                // the rectangle.
                if (!inverseSelect)
                {
                    UpdateSelectionRay();
                }

                //LMB changes
                if(lmdown)
                {
                    // Pressing over a hovered item starts a drag; with Ctrl, the hovered item's
                    // selection is toggled first. The return matters: with Ctrl down,
                    // inverseSelect is also true this frame and would otherwise switch to Drawing.
                    if(WorkshopController.GetItemsList().Where(e => e.GetData().IsHovered).ToList().Count > 0)
                    {
                        CursorPhase = CursorPhaseE.Draging;

                        if (lctrl)
                        {
                            WorkshopController.GetItemsList().Where(e => e.GetData().IsHovered).ToList().ForEach(e =>
                            {
                                e.GetData().IsSelected = !e.GetData().IsSelected;
                            });
                        }
                        
                        StartDragging();
                        return;
                    }
                    
                }


                // Ctrl+LMB over empty space enters Drawing, anchored at the pointer.
                if(inverseSelect)
                {
                    //draw triggers
                    CursorPhase = CursorPhaseE.Drawing;
                    _startDrawPoint = GetMousePosition();
                }
                else if(lmup)
                {
                    // Releasing the left button closes the context menu, and DeselectAll clears
                    // the selection only when nothing is hovered.
                    WindowsController.HideWindow(WindowsController.WindowTidE.ContexMenu);
                    DeselectAll();
                    
                }

                //RMB changes
                else if(rmdown)
                {
                    // FirstOrDefault passes null when nothing is hovered, so the menu opens
                    // without an item.
                    var item = WorkshopController.GetItemsList().Where(e => e.GetData().IsHovered).ToList().FirstOrDefault();
                    WindowsController.ShowContextMenu(GetMousePosition(), item);

                }

                else if(mmdown)
                {
                    WorkshopController.ActivateLastSpawned();
                }
                


            }
            else if (CursorPhase == CursorPhaseE.Draging)
            {
                // Hovered and selected items follow the pointer each frame; on release every
                // IsDragged flag is cleared, but selection is kept.
                UpdateDragPos();
                if(lmup)
                {
                    WorkshopController.GetItemsList().Where(e => e.GetData().IsDragged).ToList().ForEach(e => { e.GetData().IsDragged = false;});
                    CursorPhase = CursorPhaseE.Free;
                }
            }

            else if (CursorPhase == CursorPhaseE.Drawing)
            {
                // The rectangle is redrawn while Ctrl+LMB is held; releasing either ends drawing
                // and applies it, with Shift choosing deselect.
                if(inverseSelect)
                {
                    Instance.ShowDrawRect(shift);
                }
                else
                {
                    CursorPhase = CursorPhaseE.Free;
                    Instance.FinishDrawingAction(shift);
                }
            }
        }

        public static void SkipUpdateFrame()
        {
            _skipUpdate = true;
        }

        /// <summary>
        /// Null or empty lists are ignored; each item is added with resetRest false, so earlier
        /// items in the list stay dragged.
        /// </summary>
        public static void DragNewObject(List<WorkshopEditItem> itemList)
        {
            if (itemList == null || itemList.Count <= 0)
                return;

            itemList.ForEach(e => { DragNewObject(e, false); });
        }

        /// <summary>
        /// With resetRest set, every item is reset through ResetToDefault before this one is
        /// flagged, then the cursor enters Draging, the next input pass is skipped and the
        /// rectangle is hidden.
        /// </summary>
        public static void DragNewObject(WorkshopEditItem item, bool resetRest = true)
        {
            if (resetRest)
            {
                WorkshopController.GetItemsList().ForEach(e => {  e.ResetToDefault();});
            }
            
            item.GetData().IsDragged = true;

            CursorPhase = CursorPhaseE.Draging;

            SkipUpdateFrame();

            _instance.HideDrawRect();

        }

        /// <summary>
        /// Items that are selected or hovered get their start offset from the pointer before being
        /// flagged IsDragged; UpdateDragPos moves only flagged items.
        /// </summary>
        static void StartDragging()
        {
            var selected = WorkshopController.GetItemsList().Where(e => e.GetData().IsSelected || e.GetData().IsHovered).ToList();

            WorkshopSceneItemController.SetStartOffset(selected, GetMousePosition());
            
            WindowsController.HideWindow(WindowsController.WindowTidE.ContexMenu);
            selected.ForEach(e => { e.GetData().IsDragged = true; });
            
        }

        /// <summary>
        /// A release over a hovered item keeps the selection; only a release over empty space
        /// clears it.
        /// </summary>
        static void DeselectAll()
        {
            if (WorkshopController.GetItemsList().Where(e => e.GetData().IsHovered).ToList().Count <= 0)
            {
                WorkshopController.GetItemsList().ForEach(e => { e.GetData().IsSelected = false; });
            }
        }

        static void UpdateDragPos()
        {

            WorkshopSceneItemController.UpdateDragPos(GetMousePosition());
        }

        /// <summary>
        /// Example: start (2,5) and pointer (6,1) give a size of (4,4). The color is white for
        /// select and cyan when Shift means deselect.
        /// </summary>
        void ShowDrawRect(bool inversedColor)
        {
            _cursorZoneSprite.gameObject.SetActive(true);
            _cursorZoneSprite.transform.position = _startDrawPoint;

            _selectZoneSize = new Vector2(GetMousePosition().x - _startDrawPoint.x, _startDrawPoint.y - GetMousePosition().y);

            _cursorZoneSprite.dimensions = _selectZoneSize;

            if (!inversedColor)
            {
                _cursorZoneSprite.color = Color.white;
            }
            else
            {
                _cursorZoneSprite.color = Color.cyan;
            }
            
        }

        /// <summary>
        /// Zeroing dimensions as well as hiding the sprite keeps stale bounds from feeding later
        /// hover tests.
        /// </summary>
        void HideDrawRect()
        {
            _selectZoneSize = Vector2.zero;
            _cursorZoneSprite.dimensions = Vector2.zero;
            _cursorZoneSprite.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every item overlapping the rectangle gets IsSelected set to !deselect, and the rest are
        /// left unchanged, so a rectangle adds to or subtracts from the current selection. It must
        /// run before HideDrawRect, because the bounds come from the sprite's current size.
        /// </summary>
        void FinishDrawingAction(bool deselect)
        {
            WorkshopController.GetItemsList().ForEach(e =>
            {
                var center = (Vector2)_cursorZoneSprite.renderer.bounds.center;
                var size = new Vector3(_cursorZoneSprite.renderer.bounds.size.x, _cursorZoneSprite.renderer.bounds.size.y, 1000);
                var b = new Bounds(center, size);

                if (e.GetRendererObject().renderer.bounds.Intersects(b))
                {
                    e.GetData().IsSelected = !deselect;
                }

            });

            HideDrawRect();

        }
    }
}
