// Stand-in for the HOTween tweening library's paths (HOPath, PlugVector3Path), not the library.
// An outline gives the path's points in world space: HOPath(points=[(0, 0, 0), (100, 40, 0)]).
// A tween of "position" with MakePlugVector3Path() goes from where the target is through the
// points at an even speed along the path (the ease applies to the distance travelled).
using UnityEngine;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween.Path
{
    public class HOPath : MonoBehaviour
    {
        public Vector3[] points = new Vector3[0];

        public PlugVector3Path MakePlugVector3Path() { return new PlugVector3Path(points); }
    }
}

namespace Holoville.HOTween.Plugins
{
    public class PlugVector3Path
    {
        internal readonly Vector3[] points;

        internal PlugVector3Path(Vector3[] path) { points = (Vector3[])(path ?? new Vector3[0]).Clone(); }
    }
}
