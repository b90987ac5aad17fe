// Stand-in for the HOTween tweening library (Holoville.HOTween), not the library: tween
// parameters, tweeners and sequences, with the members that the game calls. See HOTween.cs.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInCubic, EaseInOutCubic, EaseInExpo,
        EaseInBack, EaseOutBack, EaseOutBounce, EaseInOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public class TweenParms
    {
        internal readonly List<PropSpec> props = new List<PropSpec>();
        internal EaseType ease = EaseType.Linear; // every call in the game names its ease
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallback onUpdate;

        internal sealed class PropSpec
        {
            public string Name;
            public object Value;
            public bool Relative;
        }

        /// <summary>A field or property of the target and its end value (or a path plug-in).</summary>
        public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }

        /// <summary>Relative: the value is added to the target's value.</summary>
        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            props.Add(new PropSpec { Name = propName, Value = endValue, Relative = isRelative });
            return this;
        }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float seconds) { delay = seconds; return this; }

        /// <summary>Number of loops; -1 loops for ever.</summary>
        public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }

        public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
        public TweenParms OnUpdate(TweenDelegate.TweenCallback callback) { onUpdate = callback; return this; }
    }

    public class SequenceParms
    {
        internal TweenDelegate.TweenCallback onComplete;

        public SequenceParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
    }

    public class Tweener : ABSTweenComponent
    {
        private readonly object _target;
        private readonly float _duration;
        private readonly EaseType _ease;
        private readonly List<Member> _members = new List<Member>();
        private readonly bool _from;
        private bool _started;

        private sealed class Member
        {
            public TweenParms.PropSpec Spec;
            public FieldInfo Field;
            public PropertyInfo Property;
            public Type Type;
            public object Start, End;
            public Vector3[] Path;

            public object Get(object target) { return Field != null ? Field.GetValue(target) : Property.GetValue(target, null); }

            public void Set(object target, object value)
            {
                if (Field != null) Field.SetValue(target, value);
                else Property.SetValue(target, value, null);
            }
        }

        internal Tweener(object target, float duration, TweenParms parms, bool from)
        {
            parms = parms ?? new TweenParms();
            _target = target;
            _duration = duration;
            _ease = parms.ease;
            _from = from;
            delay = parms.delay;
            loops = parms.loops == 0 ? 1 : parms.loops;
            loopType = parms.loopType;
            onComplete = parms.onComplete;
            onUpdate = parms.onUpdate;
            foreach (var spec in parms.props)
            {
                var m = Find(target, spec);
                if (m != null) _members.Add(m);
            }
            if (_from) Startup();
        }

        private static Member Find(object target, TweenParms.PropSpec spec)
        {
            if (target == null) return null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            var type = target.GetType();
            var p = type.GetProperty(spec.Name, flags);
            if (p != null && p.CanRead && p.CanWrite) return new Member { Spec = spec, Property = p, Type = p.PropertyType };
            var f = type.GetField(spec.Name, flags);
            if (f != null) return new Member { Spec = spec, Field = f, Type = f.FieldType };
            Debug.LogError("HOTween: " + type.Name + " has no field or property " + spec.Name);
            return null;
        }

        private void Startup()
        {
            if (_started) return;
            _started = true;
            foreach (var m in _members)
            {
                object now = m.Get(_target);
                var plug = m.Spec.Value as PlugVector3Path;
                if (plug != null)
                {
                    var points = new List<Vector3> { (Vector3)now };
                    foreach (var p in plug.points) if (points.Count > 1 || p != points[0]) points.Add(p);
                    m.Path = points.ToArray();
                    m.Start = now;
                    continue;
                }
                object value = Values.Convert(m.Spec.Value, m.Type);
                if (m.Spec.Relative) value = Values.Add(now, value);
                if (_from)
                {
                    m.Start = value;
                    m.End = now;
                    m.Set(_target, value);
                }
                else
                {
                    m.Start = now;
                    m.End = value;
                }
            }
        }

        internal override bool Alive
        {
            get
            {
                if (!base.Alive) return false;
                var o = _target as UnityEngine.Object;
                return ReferenceEquals(o, null) || o != null;
            }
        }

        internal override float LoopDuration { get { return _duration; } }

        internal override int KillTarget(object target)
        {
            if (killed || !ReferenceEquals(target, _target)) return 0;
            Kill();
            return 1;
        }

        internal override void Apply(int loop, float fraction)
        {
            Startup();
            if (loopType == LoopType.Yoyo && loop % 2 == 1) fraction = 1f - fraction;
            float p = Equations.Apply(_ease, fraction) + (loopType == LoopType.Incremental ? loop : 0);
            foreach (var m in _members)
                m.Set(_target, m.Path != null ? Values.AlongPath(m.Path, p) : Values.Lerp(m.Start, m.End, p));
        }
    }

    /// <summary>Tweens played one after another (Append) or at given times (Insert); made paused, started by Play.</summary>
    public class Sequence : ABSTweenComponent
    {
        private readonly List<KeyValuePair<float, ABSTweenComponent>> _items = new List<KeyValuePair<float, ABSTweenComponent>>();
        private float _length;

        public Sequence() : this(null) { }

        public Sequence(SequenceParms parms)
        {
            if (parms != null) onComplete = parms.onComplete;
            paused = true;
            HOTween.Add(this);
        }

        public float Append(ABSTweenComponent tween) { return Insert(_length, tween); }

        public float Insert(float time, ABSTweenComponent tween)
        {
            HOTween.Remove(tween);
            _items.Add(new KeyValuePair<float, ABSTweenComponent>(time, tween));
            _length = Math.Max(_length, time + tween.FullDuration);
            return _length;
        }

        public void Play() { paused = false; }

        internal override float LoopDuration { get { return _length; } }

        internal override int KillTarget(object target)
        {
            int n = 0;
            foreach (var item in _items) n += item.Value.KillTarget(target);
            return n;
        }

        internal override void Apply(int loop, float fraction)
        {
            float time = fraction * _length;
            foreach (var item in _items)
            {
                var t = item.Value;
                if (t.Alive && !t.completed && time >= item.Key) t.Goto(time - item.Key);
            }
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    /// <summary>What tweeners and sequences share: delay, loops, callbacks, time.</summary>
    public abstract class ABSTweenComponent
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallback onUpdate;
        internal bool killed;
        internal bool completed;
        internal bool paused;
        private float _elapsed;

        /// <summary>Stops the tween where it is; OnComplete is not called.</summary>
        public void Kill()
        {
            killed = true;
            HOTween.Remove(this);
        }

        internal virtual bool Alive { get { return !killed && !completed; } }
        internal abstract float LoopDuration { get; }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + LoopDuration * loops; } }
        internal abstract int KillTarget(object target);

        /// <summary>Sets the values for a loop and the fraction (0..1) of it that has passed.</summary>
        internal abstract void Apply(int loop, float fraction);

        internal void Advance(float dt)
        {
            if (paused || !Alive) return;
            _elapsed += dt;
            Goto(_elapsed);
        }

        /// <summary>Moves to the given time since the start (delay included); completes at the end.</summary>
        internal void Goto(float time)
        {
            _elapsed = time;
            float t = time - delay;
            if (t < 0f) return;
            float d = LoopDuration;
            bool done = loops >= 0 && (d <= 0f || t >= d * loops - 1e-6f);
            if (done) Apply(Math.Max(loops, 1) - 1, 1f);
            else
            {
                int loop = d <= 0f ? 0 : (int)(t / d);
                Apply(loop, d <= 0f ? 1f : (t - loop * d) / d);
            }
            if (killed) return;
            HOTween.Call(onUpdate);
            if (!done || killed) return;
            completed = true;
            HOTween.Remove(this);
            HOTween.Call(onComplete);
        }
    }

    /// <summary>Interpolation of the tweened value types.</summary>
    internal static class Values
    {
        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type == typeof(Vector2) && value is Vector3) return (Vector2)(Vector3)value;
            if (type == typeof(Vector3) && value is Vector2) return (Vector3)(Vector2)value;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static object Add(object a, object b) { return Combine(a, b, 1f, 1f); }

        /// <summary>a + (b - a) * t, not clamped (eases may overshoot; incremental loops go on).</summary>
        internal static object Lerp(object a, object b, float t) { return Combine(a, b, 1f - t, t); }

        private static object Combine(object a, object b, float wa, float wb)
        {
            if (a is float) return (float)a * wa + (float)b * wb;
            if (a is double) return (double)a * wa + (double)b * wb;
            if (a is int) return (int)Math.Round((int)a * wa + (int)b * wb);
            if (a is Vector2) return (Vector2)a * wa + (Vector2)b * wb;
            if (a is Vector3) return (Vector3)a * wa + (Vector3)b * wb;
            if (a is Color) return (Color)a * wa + (Color)b * wb;
            if (a is Rect)
            {
                Rect x = (Rect)a, y = (Rect)b;
                return new Rect(x.x * wa + y.x * wb, x.y * wa + y.y * wb, x.width * wa + y.width * wb, x.height * wa + y.height * wb);
            }
            throw new NotSupportedException("HOTween stand-in: cannot tween a " + (a == null ? "null" : a.GetType().Name));
        }

        /// <summary>The point at fraction p (0..1) of the path's length.</summary>
        internal static Vector3 AlongPath(Vector3[] path, float p)
        {
            if (path.Length == 1 || p <= 0f) return path[0];
            float total = 0f;
            for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
            float left = Math.Min(p, 1f) * total;
            for (int i = 1; i < path.Length; i++)
            {
                float seg = Vector3.Distance(path[i - 1], path[i]);
                if (left <= seg && seg > 0f) return path[i - 1] + (path[i] - path[i - 1]) * (left / seg);
                left -= seg;
            }
            return path[path.Length - 1];
        }
    }
}
