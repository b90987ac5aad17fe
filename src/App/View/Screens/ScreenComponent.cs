using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace App.View.Screens
{
    /// <summary>
    /// Base of every screen, menu and pop-up. PreInit names the prefab with SetBundlPrefab; Init
    /// loads Resources "bundle/prefab" under Gui.ScreenContainer at depth zIndex (its local z, so
    /// a smaller value lies in front), hidden, and runs InitChilds. Show and Hide toggle the clip
    /// and call OnShow and OnHide.
    /// </summary>
    public class ScreenComponent
    {
        protected GameObject _clip;
        protected bool _isInit;

        private string _name;
        private int _zIndex;
        private string _bundle;
        private string _prefab;
        private bool _isShow;

        /// <summary>
        /// A non-empty name renames the loaded clip; otherwise it takes the prefab's name.
        /// </summary>
        public ScreenComponent(string name, int zIndex = 0)
        {
            _name = name;
            _zIndex = zIndex;
        }

        /// <summary>
        /// Set by Gui when the screen is left with onlyHideCurrent, so that going back restores it
        /// with ShowWithOutExit.
        /// </summary>
        public bool OnlyHide { get; set; }

        public virtual void PreInit()
        {
        }

        protected void SetBundlPrefab(string bundle, string prefab)
        {
            _bundle = bundle;
            _prefab = prefab;
        }

        /// <summary>
        /// A non-zero zIndex replaces the one given to the constructor. A screen without a prefab
        /// is initialised without a clip; a prefab that does not load leaves it uninitialised.
        /// </summary>
        public void Init(int zIndex = 0)
        {
            if (_isInit)
            {
                return;
            }

            if (zIndex != 0)
            {
                _zIndex = zIndex;
            }

            PreInit();

            if (!string.IsNullOrEmpty(_prefab))
            {
                _clip = GOManager.LoadFromResources(_bundle + "/" + _prefab);
                if (_clip == null)
                {
                    Debug.LogError("ScreenComponent: prefab " + _bundle + "/" + _prefab + " not found");
                    return;
                }

                _clip.name = string.IsNullOrEmpty(_name) ? _prefab : _name;
                GOManager.SetParent(Gui.ScreenContainer(), _clip, true);
                GOManager.SetZ(_clip, _zIndex, true);
                _clip.SetActive(false);

                InitChilds();
            }

            _isInit = true;
        }

        protected virtual void InitChilds()
        {
        }

        protected virtual void DestructChilds()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        /// <summary>
        /// Gui calls it when the shadow's fade has finished.
        /// </summary>
        public virtual void OnCompleteShow()
        {
        }

        /// <summary>
        /// Whether showing this screen loads content, so that Gui's shadow shows its loading title
        /// and waits on IsCompleteLoadContent.
        /// </summary>
        public virtual bool NeedLoadContent(object data = null)
        {
            return false;
        }

        public virtual bool IsCompleteLoadContent()
        {
            return true;
        }

        /// <summary>
        /// Showing a shown screen runs OnShow again.
        /// </summary>
        public void Show(object data = null)
        {
            if (!_isInit)
            {
                return;
            }

            _isShow = true;
            GOManager.SetActive(_clip, true);
            OnShow();
        }

        /// <summary>
        /// Hiding a hidden screen does nothing, so OnHide runs once per show.
        /// </summary>
        public void Hide()
        {
            if (!_isShow)
            {
                return;
            }

            _isShow = false;
            GOManager.SetActive(_clip, false);
            OnHide();
        }

        /// <summary>
        /// Shows the clip again without OnShow: the screen was hidden without being left.
        /// </summary>
        public void ShowWithOutExit()
        {
            if (!_isInit)
            {
                return;
            }

            _isShow = true;
            GOManager.SetActive(_clip, true);
        }

        /// <summary>
        /// Hides the clip without OnHide, so the screen keeps its state for ShowWithOutExit.
        /// </summary>
        public void HideWithOutExit()
        {
            _isShow = false;
            GOManager.SetActive(_clip, false);
        }

        public bool IsShow()
        {
            return _isShow;
        }

        public bool IsInit()
        {
            return _isInit;
        }

        /// <summary>
        /// Moves the clip under another object, at its origin and this component's depth.
        /// </summary>
        public void SetParent(GameObject parent)
        {
            GOManager.SetParent(parent, _clip, true);
            GOManager.SetZ(_clip, _zIndex, true);
        }

        public void Destruct()
        {
            if (!_isInit)
            {
                return;
            }

            DestructChilds();
            GOManager.Destroy(_clip);
            _clip = null;
            _isShow = false;
            _isInit = false;
        }
    }
}
