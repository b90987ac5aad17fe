/*
 * Wraps the "Workshop" child layer of an NPC clip, which is shown only when GameController reports
 * workshop mode. It exposes the layer's picking mesh for hover tests and lets the label text and
 * the bottom sprite's color be set. SetLabel and SetColor do nothing until Init has found the
 * layer in workshop mode, and IsInit reports whether it has.
 */
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Controllers.Game;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Workshop
{
    public class WorkshopNpcLayer
    {
        public GameObject Clip;
        bool _isInit;
        GameObject _workshopLayer;
        tk2dSprite _bottom;
        tk2dTextMesh _label;
        tk2dTextMesh _labelShadow;

        GameObject _pickingMesh;


        public WorkshopNpcLayer() { }

        /// <summary>
        /// Returns early without setting _isInit when the layer is missing or the game is not in
        /// workshop mode.
        /// </summary>
        public void Init(GameObject clip)
        {
            _workshopLayer = GameObjectManager.GOManager.GetChildByName(clip, "Workshop");

            if (_workshopLayer == null)
                return;

            if (!GameController.Instance.IsWorkshop)
                return;

            _workshopLayer.SetActive(true);
            _pickingMesh = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Normal");

            _bottom = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Bottom").GetComponent<tk2dSprite>();
            _label = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Label").GetComponent<tk2dTextMesh>();
            _labelShadow = GameObjectManager.GOManager.GetChildByName(_label.gameObject, "Shadow").GetComponent<tk2dTextMesh>();

            _isInit = true;
        }

        /// <summary>
        /// Init does not set Clip; this toggles only when it has been assigned from outside.
        /// </summary>
        public void SetActive(bool state)
        {
            if (Clip != null)
            {
                Clip.SetActive(state);
            }
        }

        /// <summary>
        /// Null until Init succeeds.
        /// </summary>
        public GameObject GetRendererObject()
        {
            return _pickingMesh;

        }

        /// <summary>
        /// maxChars is set to the string length on both label and shadow so the whole text fits.
        /// </summary>
        public void SetLabel(string label)
        {
            if (!_isInit)
                return;

            _label.maxChars = label.Count();
            _label.text = label;

            _labelShadow.maxChars = label.Count();
            _labelShadow.text = label;
        }

        public void SetColor(Color color)
        {
            if (!_isInit)
                return;

            _bottom.color = color;
        }

        public bool IsInit()
        {
            return _isInit;
        }
    }
}
