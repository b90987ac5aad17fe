// Stand-in for 2D Toolkit's camera (tk2dCamera), not the library: it sits beside a Camera and
// sets its orthographic size from ZoomFactor for a native resolution of 1280x720 world units
// (ZoomFactor 2 shows half as much), so the Camera's conversions follow the zoom.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    private const float NativeHalfHeight = 360f;

    [SerializeField] private float _zoomFactor = 1f;

    public float ZoomFactor
    {
        get { return _zoomFactor; }
        set
        {
            _zoomFactor = value;
            Apply();
        }
    }

    private void Awake() { Apply(); }

    private void Apply()
    {
        var cam = GetComponent<Camera>();
        if (cam != null && _zoomFactor > 0f) cam.orthographicSize = NativeHalfHeight / _zoomFactor;
    }
}

namespace tk2dRuntime.TileMap
{
    // The game imports this namespace of 2D Toolkit's tile maps and uses nothing from it.
    internal static class TileMapNamespace
    {
    }
}
