// Stand-in for the A* Pathfinding Project's Seeker, not the library: StartPath answers with the
// straight path [start, end]. Delivery rule: like the real library the answer is not given inside
// StartPath but on a later frame: in the Seeker's Update of the next frame (so only while the
// Seeker is enabled and its object active). The callback given to StartPath is called first,
// then pathCallback. A new request before delivery cancels the pending one (error set, no call).
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
    public OnPathDelegate pathCallback;

    private Path _pending;
    private int _requestFrame;

    public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
    {
        return StartPath(ABPath.Construct(start, end, callback));
    }

    public Path StartPath(Path p, OnPathDelegate callback = null)
    {
        if (_pending != null)
        {
            _pending.error = true;
            _pending.errorLog = "Canceled path because a new one was requested";
        }
        if (callback != null) p.callback = callback;
        var ab = p as ABPath;
        p.vectorPath.Clear();
        if (ab != null)
        {
            p.vectorPath.Add(ab.startPoint);
            p.vectorPath.Add(ab.endPoint);
        }
        else
        {
            p.error = true;
            p.errorLog = "Only start-to-end paths are offered";
        }
        _pending = p;
        _requestFrame = Time.frameCount;
        return p;
    }

    private void Update()
    {
        if (_pending == null || Time.frameCount <= _requestFrame) return;
        var p = _pending;
        _pending = null;
        if (p.callback != null) p.callback(p);
        if (pathCallback != null) pathCallback(p);
    }
}
