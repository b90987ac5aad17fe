// Stand-in for the HOTween tweening library (Holoville.HOTween), not the library: only the members
// that the game calls. Tweens are real: the named fields and properties of the target (float,
// double, int, Vector2, Vector3, Color, Rect) move over frames, ticked with Time.deltaTime by a
// hidden runner MonoBehaviour on a "HOTween" GameObject that is made on demand (again if a scene
// load or Engine.Reset destroyed it) and kept across scene loads. A tween's start values are read
// when its delay has run out (a From tween sets its start values at once). OnComplete fires once,
// after the last loop; infinite loops (-1) never complete. A tween whose target was destroyed is
// dropped silently, as are killed tweens (no OnComplete).
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        private static readonly List<ABSTweenComponent> _tweens = new List<ABSTweenComponent>();
        private static HOTweenRunner _runner;

        /// <summary>Tweens the target's properties from their values to those given in parms.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms, false);
            Add(t);
            return t;
        }

        /// <summary>Tweens the target's properties from the values given in parms to their values now.</summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms, true);
            Add(t);
            return t;
        }

        /// <summary>Kills every tween of the target (also inside sequences), without OnComplete.</summary>
        public static int Kill(object target)
        {
            int n = 0;
            foreach (var t in _tweens.ToArray()) n += t.KillTarget(target);
            return n;
        }

        internal static void Add(ABSTweenComponent t)
        {
            if (_runner == null)
            {
                // No runner, or it was destroyed with the old world: what was running went with it.
                _tweens.Clear();
                var go = new GameObject("HOTween");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<HOTweenRunner>();
                UnityEngine.StandIn.Engine.Awaken(go);
            }
            _tweens.Add(t);
        }

        internal static void Remove(ABSTweenComponent t) { _tweens.Remove(t); }

        internal static void Tick(float dt)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.Alive) { _tweens.Remove(t); continue; }
                t.Advance(dt);
                if (!t.Alive) _tweens.Remove(t);
            }
        }

        internal static void Call(TweenDelegate.TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>The hidden runner that ticks the tweens each frame.</summary>
    internal sealed class HOTweenRunner : MonoBehaviour
    {
        private void Update() { HOTween.Tick(Time.deltaTime); }
    }
}
