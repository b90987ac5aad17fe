// Stand-in for NGUI (Tasharen's UI library), not the library: panels, anchors, sprites, labels,
// buttons, inputs, grids and scroll views as state, nothing drawn. A click reaches a button as
// the OnClick message: UICamera (on a camera) raycasts the mouse position on the left button's
// press and sends OnClick to the collider's object, where UIButton runs its onClick delegates
// (and any other receiver, such as the game's ButtonReciever, gets the message too).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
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
        var go = (GameObject)Object.Instantiate(prefab);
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

/// <summary>On a camera: a left press of the mouse sends OnClick to the object whose collider is under it.</summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    private void Update()
    {
        if (!Input.GetMouseButtonDown(0)) return;
        var cam = GetComponent<Camera>();
        RaycastHit hit;
        if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cam.cullingMask))
            hit.collider.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
