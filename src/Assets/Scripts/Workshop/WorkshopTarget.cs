/*
 * Wraps the "Workshop" child layer of a target clip, shown only in workshop mode. The layer has
 * Disabled, Open and Locked markers, a picking mesh for hover tests, a colored bottom sprite and a
 * shadowed label. UpdateToData maps a TargetMono's Locked flag and name onto the layer, and
 * UpdateToStatus leaves exactly one marker active. Every setter is a no-op until Init succeeds,
 * and Destruct returns the object to that state.
 */
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Npc;
using Random = UnityEngine.Random;
using Assets.Scripts.Controllers.Game;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Workshop
{
    public class WorkshopTarget
    {
        public GameObject Clip;
        bool _isInit;
        GameObject _workshopLayer;
        GameObject _disabled;
        GameObject _locked;
        GameObject _open;
        tk2dSprite _bottom;
        tk2dTextMesh _label;
        tk2dTextMesh _labelShadow;

        GameObject _pickingMesh;

        public enum TargetStatusE
        {
            Disabled,
            Open,
            Locked
        }

        /// <summary>
        /// Starts as Open; UpdateToData sets either Locked or Open.
        /// </summary>
        TargetStatusE _currStatus = TargetStatusE.Open;

        public WorkshopTarget() { }

        /// <summary>
        /// Leaves _isInit false when the layer is missing or the game is not in workshop mode, so
        /// later calls return early.
        /// </summary>
        public void Init(GameObject clip)
        {
            _workshopLayer = GameObjectManager.GOManager.GetChildByName(clip, "Workshop");

            if (_workshopLayer == null)
                return;

            if (!GameController.Instance.IsWorkshop)
                return;

            _workshopLayer.SetActive(true);
            _disabled = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Disabled");
            _open = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Open");
            _pickingMesh = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Normal");
            _locked = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Locked");
            _bottom = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Bottom").GetComponent<tk2dSprite>();
            _label = GameObjectManager.GOManager.GetChildByName(_workshopLayer, "Label").GetComponent<tk2dTextMesh>();
            _labelShadow = GameObjectManager.GOManager.GetChildByName(_label.gameObject, "Shadow").GetComponent<tk2dTextMesh>();

            _isInit = true;
        }

        public bool IsInit()
        {
            return _isInit;
        }

        public GameObject GetRendererObject()
        {
            return _pickingMesh;

        }

        /// <summary>
        /// Example: data.Locked true gives Locked, showing only the Locked marker, with the label
        /// set to the object's name.
        /// </summary>
        public void UpdateToData(TargetMono data)
        {
            if (!_isInit)
                return;

            if (data.Locked)
            {
                _currStatus = TargetStatusE.Locked;
            }
            else
            {
                _currStatus = TargetStatusE.Open;
            }

            SetWsLabel(data.name);

            UpdateToStatus();
        }

        /// <summary>
        /// Each marker's active state is compared against _currStatus, so exactly one of the three
        /// is shown.
        /// </summary>
        void UpdateToStatus()
        {
            if (!_isInit)
                return;

            _disabled.SetActive(_currStatus == TargetStatusE.Disabled);
            _locked.SetActive(_currStatus == TargetStatusE.Locked);
            _open.SetActive(_currStatus == TargetStatusE.Open);

        }

        /// <summary>
        /// Only drops references and clears the init flag; the scene objects are not destroyed.
        /// Afterwards IsInit is false, GetRendererObject returns null and the setters return early.
        /// </summary>
        public void Destruct()
        {
            _workshopLayer = null;
            _disabled = null;
            _bottom = null;
            _open = null;
            _label = null;
            _locked = null;
            _pickingMesh = null;
            Clip = null;
            _isInit = false;
        }

        public void SetColor(Color color)
        {
            if (!_isInit)
                return;

            _bottom.color = color;
        }

        /// <summary>
        /// maxChars is set to the string length on both meshes so the full text is rendered.
        /// </summary>
        public void SetWsLabel(string str)
        {
            if (!_isInit)
                return;

            _label.text = str;
            _labelShadow.text = str;

            _label.maxChars = str.Count();
            _labelShadow.maxChars = str.Count();
        }
    }
}
