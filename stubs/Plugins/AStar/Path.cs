// Stand-in for the A* Pathfinding Project, not the library: a path is the straight line from its
// start to its end, [start, end]; there is no graph.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        private readonly HashSet<object> _claimed = new HashSet<object>();

        /// <summary>The points to follow: [start, end].</summary>
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
        public string errorLog = string.Empty;
        public OnPathDelegate callback;

        public void Claim(object o) { _claimed.Add(o); }
        public void Release(object o) { _claimed.Remove(o); }
    }

    public class ABPath : Path
    {
        public Vector3 startPoint;
        public Vector3 endPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            return new ABPath { startPoint = start, endPoint = end, callback = callback };
        }
    }
}
