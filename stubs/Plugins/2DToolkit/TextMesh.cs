// Stand-in for 2D Toolkit's text mesh (tk2dTextMesh), not the library: it keeps its values and
// Commit() shows the text by printing `text <object path>: <text>` (path = the names from the root
// joined by '/') through Debug.Log while the object is active in the hierarchy; a text committed
// while hidden is printed when its object becomes active (it is drawn then). As in 2D Toolkit, a
// text set without Commit is committed at the end of the frame.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = string.Empty;
    [SerializeField] private int _maxChars = 16;
    [SerializeField] private bool _inlineStyling;
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; _dirty = true; }
    }

    public int maxChars
    {
        get { return _maxChars; }
        set { _maxChars = value; }
    }

    /// <summary>Whether ^C / ^c colour codes in the text are read as styles.</summary>
    public bool inlineStyling
    {
        get { return _inlineStyling; }
        set { _inlineStyling = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    private string _committed;
    private bool _dirty;

    private void LateUpdate()
    {
        if (_dirty) Commit();
    }

    private void OnEnable()
    {
        if (_committed != null) Print(_committed);
    }

    public void Commit()
    {
        _committed = _text;
        _dirty = false;
        if (gameObject == null || !gameObject.activeInHierarchy) return;
        Print(_text);
    }

    private void Print(string shown)
    {
        var names = new List<string>();
        for (var t = transform; t != null; t = t.parent) names.Insert(0, t.name);
        Debug.Log("text " + string.Join("/", names) + ": " + shown);
    }
}
