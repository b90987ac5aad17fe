/*
 * Wraps a clickable GameObject whose look is a frame of a tk2dSpriteAnimator, found on the clip
 * itself or on its Bg child. The caller feeds input through DownListener, UpListener and
 * ClickListener, and each is ignored while the button is disabled or hidden. A click passes the
 * stored data to the response and then returns the face to Normal. Enable and visibility are kept
 * as separate flags, so a button disabled while hidden shows its Disable face when shown again.
 */
using System;
using App.View;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace App.Core.ButtonsManager
{
    public class SimpleButton
    {
        /// <summary>
        /// The values double as animator frame indices through the cast in SetFace: Normal is 0,
        /// Down 1 and Disable 2.
        /// </summary>
        private enum TypeBg
        {
            Normal,
            Down,
            Disable
        }

        private GameObject _clip;
        private Action<object> _response;
        private object _data;

        private GameObject _bg;
        private tk2dSpriteAnimator _animateBg;
        private bool _isInit;
        private TypeBg _currentType;
        private TKText _label;


        private bool _isVisible = true;
        private bool _isEnable = true;
        /// <summary>
        /// Starts true, so ClickListener works even without a preceding DownListener.
        /// </summary>
        private bool _isDown = true;

        public SimpleButton(GameObject clip, Action<object> response, object data = null)
        {
            _clip = clip;
            _response = response;
            _data = data;
            InitObjects();
            _label = new TKText(GOManager.GetChildByName(_clip, "Label"));
            SetVisible(true);
        }

        public void SetListener(Action<object> response, object data = null)
        {
            _response = response;
            _data = data;
            // A null response leaves the button without a listener and skips looking the objects
            // up again.
            _isInit = (_response != null);
            if (_isInit)
            {
                InitObjects();
            }
        }

        /// <summary>
        /// An overload taking a GameObject, not an override of object.Equals; it compares the clip
        /// reference.
        /// </summary>
        public bool Equals(GameObject other)
        {
            if (other == null)
            {
                return false;
            }
            return _clip == other;
        }

        public bool EqualsBg(GameObject other)
        {
            if (other == null)
            {
                return false;
            }

            return _bg == other;
        }

        public void Destruct()
        {
            // Restores the Normal face while the animator is still referenced, then drops it.
            SetEnable(true);
            RemoveObjects();
            if (_label != null)
            {
                _label.Destruct();
                _label = null;
            }
            _clip = null;
            _response = null;
            _data = null;
        }

        public void ActiveCollider(bool active)
        {
            if (_bg != null && _bg.collider != null)
            {
                _bg.collider.enabled = active;
            }
        }

        /// <summary>
        /// While hidden only the flag is stored, and SetVisible(true) applies it later.
        /// </summary>
        public void SetEnable(bool value)
        {
            _isEnable = value;
            if (!_isVisible) {

                return;
            }
            SetFace(_isEnable ? TypeBg.Normal : TypeBg.Disable);
        }

        public void SetVisible(bool value)
        {
            
            if (!value) {
                SetFace(TypeBg.Normal);
            } else {
                SetFace(_isEnable ? TypeBg.Normal : TypeBg.Disable);
            }
            
            GOManager.SetActive(_clip, value);
            _isVisible = value;
        }

        public bool IsVisible()
        {
            return _isVisible;
        }

        public GameObject GetComponent()
        {
            return _clip;
        }

        public void SetLabel(string text, bool roundCoord = false)
        {
            _label.SetText(text, roundCoord);
        }

        /// <summary>
        /// An animator on the clip itself wins and makes the clip the Bg; otherwise the Bg child is
        /// used. If neither has an animator, _animateBg stays null and the face never changes.
        /// </summary>
        private void InitObjects()
        {
            _animateBg = _clip.GetComponent<tk2dSpriteAnimator>();
            if (_animateBg != null)
            {
                _bg = _clip;
                return;
            }
            _bg = GOManager.GetChildByName(_clip, "Bg");
            if (_bg != null)
            {
                _animateBg = _bg.GetComponent<tk2dSpriteAnimator>();
            }
        }

        private void RemoveObjects()
        {
            _bg = null;
            _animateBg = null;
        }

        private void SetFace(TypeBg type)
        {
            // _currentType starts as Normal, so a first SetFace(Normal) leaves the animator frame
            // as it is.
            if (type == _currentType)
            {
                return;
            }
            _currentType = type;
            if (_animateBg != null)
            {
                _animateBg.SetFrame((int)_currentType);
            }
        }

        public void DownListener()
        {
            if (!_isEnable || !_isVisible)
            {
                return;
            }
			
            _isDown = true;
            SetFace(TypeBg.Down);
        }

        public void UpListener()
        {
            if (!_isDown || !_isEnable || !_isVisible)
            {
                return;
            }
            _isDown = false;
            SetFace(TypeBg.Normal);
        }

        /// <summary>
        /// The response runs before UpListener, so it sees the Down face still set. UpListener then
        /// clears _isDown, so a second click needs another DownListener first.
        /// </summary>
        public void ClickListener()
        {
            if (!_isDown || !_isEnable || !_isVisible)
            {
                return;
            }
            if (_response != null)
            {
                _response(_data);
            }
            UpListener();
        }
    }
}
