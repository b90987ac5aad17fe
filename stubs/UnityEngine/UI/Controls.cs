// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems), not the library: the controls as
// state and events. The scene's EventSystem hands them the mouse and the keys: a left click on a control
// (the nearest collider under the mouse, through the main camera, as a PhysicsRaycaster finds it)
// selects it; a click on a Toggle switches it; a selected InputField takes the typed characters
// (Input.inputString), Backspace deletes, Return ends the edit. A changed control shows at the end of
// the frame while active: `text <path>: <text>` for a field, `toggle <path>: on|off` for a toggle.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        private bool _changed;

        public bool IsInteractable() { return interactable && isActiveAndEnabled; }

        internal virtual void OnSelect() { }
        internal virtual void OnDeselect() { }
        internal virtual void OnPointerClick() { }
        internal virtual void OnUpdateSelected() { }

        /// <summary>Shows the control anew at the end of the frame.</summary>
        protected void Changed() { _changed = true; }

        protected virtual string Shown() { return null; }

        private void LateUpdate()
        {
            if (!_changed) return;
            _changed = false;
            var names = new List<string>();
            for (var t = transform; t != null; t = t.parent) names.Insert(0, t.name);
            Debug.Log(Shown().Replace("<path>", string.Join("/", names)));
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        /// <summary>A change runs onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                Changed();
                onValueChanged.Invoke(value);
            }
        }

        internal override void OnPointerClick() { if (IsInteractable()) isOn = !isOn; }

        protected override string Shown() { return "toggle <path>: " + (m_IsOn ? "on" : "off"); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChange = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        [SerializeField] private string m_Text = string.Empty;
        private bool _focused;

        /// <summary>A change runs onValueChange.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                Changed();
                onValueChange.Invoke(value);
            }
        }

        internal override void OnSelect() { if (IsInteractable()) _focused = true; }
        internal override void OnPointerClick() { OnSelect(); }
        internal override void OnDeselect() { EndEdit(); }

        internal override void OnUpdateSelected()
        {
            if (!_focused) return;
            foreach (char c in Input.inputString)
            {
                if (!_focused) break;
                if (c == '\b') { if (m_Text.Length > 0) text = m_Text.Substring(0, m_Text.Length - 1); }
                else if (c == '\n' || c == '\r') EndEdit();
                else text = m_Text + c;
            }
        }

        private void EndEdit()
        {
            if (!_focused) return;
            _focused = false;
            onEndEdit.Invoke(m_Text);
        }

        protected override string Shown() { return "text <path>: " + m_Text; }
    }

    public class Button : Selectable { }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private GameObject _selected;
        private GameObject _pressed;

        private void SetSelectedGameObject(GameObject selected)
        {
            if (selected == _selected) return;
            var old = _selected;
            _selected = selected;
            if (old != null) foreach (var s in old.GetComponents<UI.Selectable>()) s.OnDeselect();
            if (selected != null) foreach (var s in selected.GetComponents<UI.Selectable>()) s.OnSelect();
        }

        private void Update()
        {
            if (_selected != null && !_selected.activeInHierarchy) SetSelectedGameObject(null);
            if (Input.GetMouseButtonDown(0)) SetSelectedGameObject(_pressed = Hovered());
            if (Input.GetMouseButtonUp(0))
            {
                var pressed = _pressed;
                _pressed = null;
                if (pressed != null && pressed == Hovered())
                    foreach (var s in pressed.GetComponents<UI.Selectable>()) s.OnPointerClick();
            }
            if (_selected != null)
                foreach (var s in _selected.GetComponents<UI.Selectable>()) s.OnUpdateSelected();
        }

        /// <summary>The control whose collider is the nearest under the mouse, if it takes input.</summary>
        private static GameObject Hovered()
        {
            var cam = Camera.main;
            if (cam == null) return null;
            RaycastHit hit;
            if (!Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cam.cullingMask)) return null;
            var control = hit.collider.GetComponent<UI.Selectable>();
            return control != null && control.IsInteractable() ? control.gameObject : null;
        }
    }
}
