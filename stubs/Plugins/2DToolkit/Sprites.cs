// Stand-in for 2D Toolkit (tk2d) sprites, not the library: sprites keep their values (colour,
// scale, FlipX, sprite id and name, dimensions, ClipRect); nothing is drawn. A sprite has a
// MeshRenderer whose `size` (the engine stand-in's bounds size) follows the sprite: sliced and
// tiled sprites set it from dimensions x scale, and a sliced sprite's anchor (tk2d's default
// LowerLeft, else as the outline gives it) sets the bounds' centre; for other sprites the outline gives it
// (`Name : tk2dSprite, MeshRenderer(size=(1280, 720, 0))`) and a change of scale rescales it.
// Sprites are names only: a collection hands out an id for every name that it is asked about.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;
    [SerializeField] private int _spriteId;
    [SerializeField] private string _spriteName;
    [SerializeField] private tk2dSpriteCollectionData _collection;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    /// <summary>The mesh scale (not the transform's); a negative x is FlipX.</summary>
    public Vector3 scale
    {
        get { return _scale; }
        set
        {
            var old = _scale;
            _scale = value;
            ScaleChanged(old);
        }
    }

    public bool FlipX
    {
        get { return _scale.x < 0f; }
        set { scale = new Vector3(Mathf.Abs(_scale.x) * (value ? -1f : 1f), _scale.y, _scale.z); }
    }

    private tk2dSpriteCollectionData Collection
    {
        get { return _collection ?? (_collection = tk2dSpriteCollectionData.Default); }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set
        {
            _spriteId = value;
            _spriteName = Collection.NameOf(value);
        }
    }

    public int GetSpriteIdByName(string name) { return Collection.IdOf(name); }

    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

    public void SetSprite(string spriteName)
    {
        _spriteId = Collection.IdOf(spriteName);
        _spriteName = spriteName;
    }

    /// <summary>The mesh's local bounds: centred, the renderer's size.</summary>
    public Bounds GetBounds()
    {
        var r = GetComponent<Renderer>();
        return new Bounds(Vector3.zero, r == null ? Vector3.zero : r.size);
    }

    protected virtual void ScaleChanged(Vector3 old)
    {
        var r = GetComponent<Renderer>();
        if (r == null) return;
        r.size = new Vector3(Rescale(r.size.x, old.x, _scale.x), Rescale(r.size.y, old.y, _scale.y), Rescale(r.size.z, old.z, _scale.z));
    }

    private static float Rescale(float size, float from, float to) { return from == 0f ? size : size / Math.Abs(from) * Math.Abs(to); }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    [SerializeField] private Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

    /// <summary>The shown part of the sprite, in 0..1 of its width and height.</summary>
    public Rect ClipRect
    {
        get { return _clipRect; }
        set { _clipRect = value; }
    }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50f, 50f);
    [SerializeField] private Anchor _anchor = Anchor.LowerLeft;

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set
        {
            _dimensions = value;
            SizeFromDimensions(this, _dimensions, _anchor);
        }
    }

    protected override void ScaleChanged(Vector3 old) { SizeFromDimensions(this, _dimensions, _anchor); }

    /// <summary>The mesh starts at the anchor: a left anchor puts it right of the position, an upper
    /// one below it (negative dimensions the other way).</summary>
    internal static void SizeFromDimensions(tk2dBaseSprite sprite, Vector2 dimensions, Anchor anchor = Anchor.MiddleCenter)
    {
        var r = sprite.GetComponent<Renderer>();
        if (r == null) return;
        float w = dimensions.x * sprite.scale.x, h = dimensions.y * sprite.scale.y;
        r.size = new Vector3(Math.Abs(w), Math.Abs(h), r.size.z);
        r.center = new Vector3(w * (1 - (int)anchor % 3) / 2f, h * (1 - (int)anchor / 3) / 2f, 0f);
    }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50f, 50f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set
        {
            _dimensions = value;
            tk2dSlicedSprite.SizeFromDimensions(this, _dimensions);
        }
    }

    protected override void ScaleChanged(Vector3 old) { tk2dSlicedSprite.SizeFromDimensions(this, _dimensions); }
}

/// <summary>A sprite collection: sprite names and their ids (any name gets the next free id).</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
    [SerializeField] private List<string> _names = new List<string>();

    /// <summary>The collection of sprites that were not given one.</summary>
    internal static readonly tk2dSpriteCollectionData Default = new tk2dSpriteCollectionData();

    internal int IdOf(string spriteName)
    {
        int id = _names.IndexOf(spriteName);
        if (id >= 0) return id;
        _names.Add(spriteName);
        return _names.Count - 1;
    }

    internal string NameOf(int id) { return id >= 0 && id < _names.Count ? _names[id] : null; }
}
