// Stand-in for the HOTween tweening library (Holoville.HOTween.Core.Easing), not the library: the
// standard (Penner) ease equations of the EaseTypes that the game uses, on a normalised time.
using System;
using UnityEngine;

namespace Holoville.HOTween.Core.Easing
{
    internal static class Equations
    {
        private const float Back = 1.70158f;

        /// <summary>The eased fraction for t in 0..1 (Back eases overshoot).</summary>
        internal static float Apply(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case EaseType.EaseOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case EaseType.EaseInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case EaseType.EaseInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10f * (t - 1f));
                case EaseType.EaseInBack: return t * t * ((Back + 1f) * t - Back);
                case EaseType.EaseOutBack: t -= 1f; return t * t * ((Back + 1f) * t + Back) + 1f;
                case EaseType.EaseOutBounce: return OutBounce(t);
                case EaseType.EaseInOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
