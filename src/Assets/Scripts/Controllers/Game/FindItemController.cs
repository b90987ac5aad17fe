/*
 * Shows a "found item" popup for a given item: Init loads the GUI clip once, and Show loads the
 * item prefab into a container and, when the item template is found, starts a chained animation.
 * The chain runs as callbacks and queued tasks. The icon fades in while it tweens down, then its
 * completion callback queues a small up/down shake, then the title is typed out letter by letter,
 * and finally Hide fades the clip out and resets it. The task executor and the captured title text
 * are shared across these steps, and Init must run before Show, Hide or Destruct.
 */
using System;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Item;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{    public class FindItemController : MonoBehaviour
    {
        #region Areas


        /// <summary>
        /// One queue serves the shake, typing and hide steps, so tasks added by ShakeItemContainer
        /// and PrintText run in the order they were added, separated by the pauses between them.
        /// </summary>
        private readonly TaskExecutor _taskExecutor = new TaskExecutor();
        #endregion


        #region vars
        private GameObject _clip;
        private GameObject _itemContainer;
        private tk2dTextMesh _itemTitle;

        /// <summary>
        /// Uppercased item title captured in Show and read later by PrintText, once the shake has
        /// finished.
        /// </summary>
        private string _text;
        #endregion


        #region mono
        #endregion


        #region public

        /// <summary>
        /// Leaves the clip and the item container inactive and the title empty, so nothing is
        /// visible until Show activates them.
        /// </summary>
        public void Init()
        {

            _clip = GOManager.LoadFromResources("Gui/FoundItem");
            _clip.SetActive(false);
            _itemTitle = GOManager.GetChildByName(_clip, "ItemTitle").GetComponent<tk2dTextMesh>();

            _itemContainer = GOManager.GetChildByName(_clip, "ItemContainer");
            _itemContainer.SetActive(false);

            SetItemTitle(string.Empty);
            GOManager.SetParent(GameController.Instance.GuiContainer, _clip, false);
            GOManager.SetZ(_clip, 0, true);

            _clip.transform.localScale = Vector3.one;
        }


        /// <summary>
        /// Commit is needed after changing the text so the tk2d mesh is rebuilt with the new
        /// string.
        /// </summary>
        private void SetItemTitle(string title)
        {
            _itemTitle.text = title.ToUpper();
            _itemTitle.Commit();
        }

        public void Show(ItemTemplate.ItemTidE tid)
        {
            _clip.SetActive(true);

            // The prefab path is built from the enum member name; for example, a tid named Key
            // loads "Items/Key".
            var item = GOManager.LoadFromResources("Items/" + tid);

            GOManager.SetParent(_itemContainer, item, false);

            GOManager.SetX(item, 0f, true);
            GOManager.SetY(item, 0f, true);
            // The slightly negative z places the item just in front of the container's other
            // content.
            GOManager.SetZ(item, -0.0001f, true);
            var itemSprite = GOManager.GetChildByName(item, "Normal").GetComponent<tk2dBaseSprite>();

            itemSprite.scale = Vector3.one;


            var itemtb = ItemTemplateList.Instance.GetItemByTid(tid);

            // With no template the clip and item stay shown but no sequence starts, so Hide is not
            // queued.
            if (itemtb != null)
            {
                _text = itemtb.GetItemTitle().ToUpper();
                StartShowItem();
            }

        }


        /// <summary>
        /// Fades the clip from full alpha to zero and resets it only in the completion callback.
        /// The container goes back to (-112, 65, 0), the start point for the relative drop in
        /// ShowItemIcon, and the item children are destroyed so the next Show starts empty.
        /// </summary>
        public void Hide()
        {
            var alpha = new Alpha(_clip);
            alpha.SetAlpha(1f);
            alpha.OnFadeOut = () =>
                                  {
                                      alpha.Destruct();
                                      if(_clip!=null) _clip.SetActive(false);
                                      _itemContainer.transform.localPosition = new Vector3(-112f, 65f, 0f);
                                      _itemTitle.text = string.Empty;
                                      _itemTitle.Commit();
                                      GOManager.DestroyAllChilds(_itemContainer);
                                  };
            alpha.FadeOut(0f, 20, 150);
        }

        public void Destruct()
        {
            _itemTitle = null;
            GOManager.Destroy(_itemContainer);
            GOManager.Destroy(_clip);
        }

        #endregion


        #region private

        private void StartShowItem()
        {
            // Drops any tasks still queued from an earlier Show, so two sequences do not
            // interleave.
            _taskExecutor.Clean();

            _taskExecutor.AddInstantTask(new TaskAction(new Action(ShowItemIcon)), false);

        }

        /// <summary>
        /// Typewriter effect, with each prefix queued as a task and a pause after it. For "KEY"
        /// this queues "K", "KE" and "KEY", then the full text again, a longer pause of 10, and
        /// Hide. maxChars is raised to the text length plus one so the mesh can hold the whole
        /// string.
        /// </summary>
        public void PrintText()
        {
            _itemTitle.text = string.Empty;
            var text = _text;

            _itemTitle.maxChars = text.Length + 1;
            for (int index = 1, len = text.Length; index <= len; index++)
            {
                _taskExecutor.AddInstantTask(new TaskAction(new Action<string>(SetItemTitle), text.Substring(0,index)), false);
                _taskExecutor.Pause(5);
            }
            _taskExecutor.AddInstantTask(new TaskAction(new Action<string>(SetItemTitle), text), false);
            _taskExecutor.Pause(10);
            _taskExecutor.AddInstantTask(new TaskAction(new Action(Hide)), false);
        }

        private void ShowItemIcon()
        {
            _itemContainer.SetActive(true);

            // The fade-in runs alongside the position tween, and the Alpha helper destructs itself
            // once the fade-in finishes.
            var alpha = new Alpha(_itemContainer);
            alpha.SetAlpha(0f);
            alpha.OnFadeIn = () => alpha.Destruct();
            alpha.FadeIn(1f, 15);



            // The true flag makes the move relative: over 0.5 s the container drops by 40 units,
            // from y 65 to y 25 after a reset by Hide, and completion starts the shake.
            HOTween.To(
                _itemContainer.transform,
                .5f,
                new TweenParms().
                    Prop("localPosition", new Vector3(0, -40, 0), true).
                    Ease(EaseType.EaseInCubic).
                    OnComplete(ShakeItemContainer));
        }

        private void ShakeItemContainer()
        {
            // The loop body runs once, giving a single up-then-down shake before the text is
            // typed.
            for(var i=0;i<1;i++)
            {
                _taskExecutor.AddInstantTask(new TaskAction(new Action(TweenTo)), false);
                _taskExecutor.Pause(5);
                
                _taskExecutor.AddInstantTask(new TaskAction(new Action(TweenFro)), false);
                _taskExecutor.Pause(5);
            }
            _taskExecutor.AddInstantTask(new TaskAction(new Action(PrintText)), false);
        }
  
        private void TweenTo()
        {
            // Moves the container up by 2 units; TweenFro undoes this, so the net shake offset is
            // zero.
            _itemContainer.transform.localPosition =
                new Vector3(_itemContainer.transform.localPosition.x,
                _itemContainer.transform.localPosition.y + 2f,
                _itemContainer.transform.localPosition.z);
        }

        private void TweenFro()
        {
            _itemContainer.transform.localPosition =
               new Vector3(_itemContainer.transform.localPosition.x,
               _itemContainer.transform.localPosition.y - 2f,
               _itemContainer.transform.localPosition.z);
        }
        #endregion
    }
}
