// Stand-in for the A* Pathfinding Project's AstarPath (on the scene object "Astar"), not the
// library: there is no graph, so Scan does nothing.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public void Scan() { }
}
