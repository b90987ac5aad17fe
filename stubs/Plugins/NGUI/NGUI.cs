// Stand-in for NGUI (Tasharen's UI library), not the library: panels, anchors, sprites, labels,
// buttons, inputs, grids and scroll views as state. A panel "draws" its labels (those active in
// the hierarchy, under panels whose alpha is above 0) by printing `text <object path>: <text>`
// for each of them, as tk2dTextMesh.Commit does, in the LateUpdate after any of them appeared,
// went or changed its text. An input takes the typed text while it is selected (a click on its
// collider selects it, a click elsewhere or Return deselects it). A click reaches
// a button as the OnClick message: UICamera (on a camera) raycasts the mouse position when the
// left button is pressed and again when it is released, and sends OnClick to the collider's
// object if both hit the same one, as NGUI does; colliders under a hidden panel (alpha 0) are
// passed by. UIButton runs its onClick delegates (and any other receiver, such as the game's
// ButtonReciever, gets the message too).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    private Dictionary<UILabel, string> _drawn = new Dictionary<UILabel, string>();

    /// <summary>Whether this panel and the panels above it are visible (alpha above 0).</summary>
    internal static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var p = t.GetComponent<UIPanel>();
            if (p != null && p.alpha <= 0.001f) return false;
        }
        return true;
    }

    private void LateUpdate()
    {
        var now = new Dictionary<UILabel, string>();
        if (Visible(transform)) Collect(transform, now);
        string old;
        if (now.Count == _drawn.Count && now.All(p => _drawn.TryGetValue(p.Key, out old) && old == p.Value)) return;
        foreach (var pair in now)
        {
            var names = new List<string>();
            for (var t = pair.Key.transform; t != null; t = t.parent) names.Insert(0, t.name);
            Debug.Log("text " + string.Join("/", names) + ": " + pair.Value);
        }
        _drawn = now;
    }

    /// <summary>The active labels that belong to this panel (not to a panel below it).</summary>
    private void Collect(Transform t, Dictionary<UILabel, string> labels)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeSelf || child.GetComponent<UIPanel>() != null) continue;
            var label = child.GetComponent<UILabel>();
            if (label != null && label.enabled) labels[label] = label.text;
            Collect(child, labels);
        }
    }
}

public class UIAnchor : MonoBehaviour
{
}

public class UISprite : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    private EventDelegate(Callback callback) { _callback = callback; }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray())
            if (d != null && d._callback != null) d._callback();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] private bool _isEnabled = true;

    /// <summary>A disabled button also turns its collider off, so clicks pass it by.</summary>
    public bool isEnabled
    {
        get { return _isEnabled; }
        set
        {
            _isEnabled = value;
            var c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
        }
    }

    private void OnClick()
    {
        if (_isEnabled && enabled) EventDelegate.Execute(onClick);
    }
}

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private string _value = string.Empty;

    public bool isSelected { get { return UICamera.selectedObject == gameObject; } }

    private void Update()
    {
        if (!isSelected) return;
        foreach (char c in Input.inputString)
        {
            if (c == '\b') { if (_value.Length > 0) value = _value.Substring(0, _value.Length - 1); }
            else if (c == '\n' || c == '\r') UICamera.selectedObject = null;
            else value = _value + c;
        }
    }

    /// <summary>The text; a change runs onChange.</summary>
    public string value
    {
        get { return _value; }
        set
        {
            value = value ?? string.Empty;
            if (value == _value) return;
            _value = value;
            EventDelegate.Execute(onChange);
        }
    }
}

/// <summary>Lays its active children out in cells, row by row (maxPerLine 0 = one row).</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
            i++;
        }
    }
}

/// <summary>State only: nothing scrolls headless, so these keep the content where it is.</summary>
public class UIScrollView : MonoBehaviour
{
    public void UpdatePosition() { }
    public void UpdateScrollbars() { }
    public void ResetPosition() { }
}

public static class NGUITools
{
    /// <summary>An instance of the prefab under parent, at its origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}

/// <summary>On a camera: a left press and release of the mouse on the same collider send OnClick to its object.</summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    private GameObject _pressed;

    /// <summary>The object that the last left press hit (an input takes the keys while selected).</summary>
    public static GameObject selectedObject;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0)) selectedObject = _pressed = HoveredObject();
        if (!Input.GetMouseButtonUp(0)) return;
        var pressed = _pressed;
        _pressed = null;
        if (pressed != null && pressed == HoveredObject())
            pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The nearest collider's object under the mouse, leaving out hidden panels.</summary>
    private GameObject HoveredObject()
    {
        var cam = GetComponent<Camera>();
        foreach (var hit in Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition), float.PositiveInfinity, cam.cullingMask))
            if (UIPanel.Visible(hit.collider.transform)) return hit.collider.gameObject;
        return null;
    }
}
