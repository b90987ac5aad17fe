using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Core
{
    /// <summary>
    /// Base of the overlays that are not screens (GameShadow, GestureBlock). PreInit names the
    /// prefab with SetBundlPrefab; Init loads Resources "bundle/prefab" under Gui.ScreenContainer
    /// at its origin, so in front of every screen, hidden, and runs InitChilds. Show and Hide
    /// toggle the clip and call OnShow and OnHide.
    /// </summary>
    public class VisualComponent
    {
        protected GameObject _clip;
        protected bool _isInit;

        private string _name;
        private string _bundle;
        private string _prefab;
        private bool _isShow;

        public VisualComponent()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// A non-empty name renames the loaded clip; otherwise it takes the prefab's name.
        /// </summary>
        public VisualComponent(string name)
        {
            _name = name;
        }

        public virtual void PreInit()
        {
        }

        protected void SetBundlPrefab(string bundle, string prefab)
        {
            _bundle = bundle;
            _prefab = prefab;
        }

        /// <summary>
        /// A prefab that does not load leaves the component uninitialised.
        /// </summary>
        public void Init()
        {
            if (_isInit)
            {
                return;
            }

            PreInit();

            _clip = GOManager.LoadFromResources(_bundle + "/" + _prefab);
            if (_clip == null)
            {
                Debug.LogError("VisualComponent: prefab " + _bundle + "/" + _prefab + " not found");
                return;
            }

            _clip.name = string.IsNullOrEmpty(_name) ? _prefab : _name;
            GOManager.SetParent(App.View.Gui.ScreenContainer(), _clip, true);
            _clip.SetActive(false);

            InitChilds();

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

        public void Show()
        {
            if (!_isInit)
            {
                return;
            }

            _isShow = true;
            _clip.SetActive(true);
            OnShow();
        }

        /// <summary>
        /// Hiding a hidden component does nothing.
        /// </summary>
        public void Hide()
        {
            if (!_isShow)
            {
                return;
            }

            _isShow = false;
            _clip.SetActive(false);
            OnHide();
        }

        public bool IsShow()
        {
            return _isShow;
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
