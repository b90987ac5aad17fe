using System;
using Assets.Scripts.Npc;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The NPC's path follower (the game's own version of the A* AIPath). It asks the Seeker for a
/// path to its target and walks the NPC's clip along it, through the CharacterController when the
/// clip has an enabled one. Speed is in units per frame of 1/60 s. The clip turns to its walking
/// direction (NpcBase flips the face from that angle). On arrival it stops and calls
/// OnPathCompleteAction once.
/// </summary>
public class AIPath : MonoBehaviour
{
    /// <summary>
    /// A chased target counts as reached at this distance.
    /// </summary>
    private const float CHASE_REACHED_DISTANCE = 10f;
    /// <summary>
    /// A chased target is looked up again after this many frames.
    /// </summary>
    private const int CHASE_REPATH_RATE = 30;

    public Action OnPathCompleteAction;

    private NpcBase _npc;
    private Seeker _seeker;
    private CharacterController _controller;
    private Transform _target;
    private bool _chase;
    private Path _path;
    private int _waypoint;
    private int _repathCounter;

    public float Speed { get; set; }

    public NpcParamsData.SpeedE CurrSpeedType { get; set; }

    public void Init(NpcBase npc)
    {
        _npc = npc;
        _seeker = GetComponent<Seeker>();
        if (_seeker == null)
        {
            _seeker = gameObject.AddComponent<Seeker>();
        }
        _controller = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Drops the path, the target and the arrival action; the NPC stands until a new path.
    /// </summary>
    public void ReleasePathData()
    {
        if (_path != null)
        {
            _path.Release(this);
        }
        _path = null;
        _waypoint = 0;
        _target = null;
        _chase = false;
        OnPathCompleteAction = null;
    }

    /// <summary>
    /// With chase, the path follows the target while it moves.
    /// </summary>
    public void SetTarget(Transform target, bool chase)
    {
        _target = target;
        _chase = chase;
        _repathCounter = 0;
    }

    public void SearchPath(Transform target)
    {
        if (target == null || _seeker == null)
        {
            return;
        }
        _target = target;
        _seeker.StartPath(transform.position, target.position, OnPathComplete);
    }

    private void OnPathComplete(Path path)
    {
        if (path.error || _target == null)
        {
            return;
        }
        if (_path != null)
        {
            _path.Release(this);
        }
        path.Claim(this);
        _path = path;
        // The first point is where the NPC stood when it asked.
        _waypoint = path.vectorPath.Count > 1 ? 1 : 0;
    }

    private void Update()
    {
        if (_npc == null || _target == null)
        {
            return;
        }

        if (_chase)
        {
            _repathCounter++;
            if (_repathCounter >= CHASE_REPATH_RATE)
            {
                _repathCounter = 0;
                SearchPath(_target);
            }
            if (Distance2D(transform.position, _target.position) <= CHASE_REACHED_DISTANCE)
            {
                Arrive();
                return;
            }
        }

        if (_path == null || Speed <= 0 || _npc.StatusData.CarryingNpc != null)
        {
            return;
        }

        float step = Speed * Time.deltaTime * 60f;
        while (step > 0 && _waypoint < _path.vectorPath.Count)
        {
            Vector3 point = _path.vectorPath[_waypoint];
            Vector3 delta = new Vector3(point.x - transform.position.x, point.y - transform.position.y, 0);
            float distance = delta.magnitude;
            if (distance <= step)
            {
                MoveBy(delta);
                step -= distance;
                _waypoint++;
            }
            else
            {
                MoveBy(delta.normalized * step);
                step = 0;
            }
        }

        if (_waypoint >= _path.vectorPath.Count && !_chase)
        {
            Arrive();
        }
    }

    private void MoveBy(Vector3 motion)
    {
        if (motion == Vector3.zero)
        {
            return;
        }
        float angle = Mathf.Atan2(motion.y, motion.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0, 0, angle < 0 ? angle + 360f : angle);
        if (_controller != null && _controller.enabled)
        {
            _controller.Move(motion);
        }
        else
        {
            transform.position += motion;
        }
    }

    private void Arrive()
    {
        if (_path != null)
        {
            _path.Release(this);
        }
        _path = null;
        _target = null;
        _chase = false;

        Action onComplete = OnPathCompleteAction;
        OnPathCompleteAction = null;
        if (onComplete != null)
        {
            onComplete();
        }
    }

    private static float Distance2D(Vector3 a, Vector3 b)
    {
        return Vector2.Distance(new Vector2(a.x, a.y), new Vector2(b.x, b.y));
    }
}
