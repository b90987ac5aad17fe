/*
 * Stops HOTween animations on an object and all its descendants. StopChildsTweens recurses through
 * the hierarchy, and StopObjectTweem kills tweens whose target is the transform or its tk2dSprite.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Assets.Scripts.Core.HotweenHelper
{
    public static class HoTweenHelper
    {
        /// <summary>
        /// parent must be non-null, since its transform is read at once.
        /// </summary>
        public static void StopChildsTweens(GameObject parent)
        {
            StopObjectTweem(parent.transform);

            foreach (Transform child in parent.transform)
            {
                StopObjectTweem(child);

                StopChildsTweens(child.gameObject);
            }
        }

        public static void StopObjectTweem(Transform parent)
        {
            HOTween.Kill(parent.transform);

            var spriteComp = parent.GetComponent<tk2dSprite>();

            if(spriteComp != null)
                HOTween.Kill(spriteComp);
        }
    }
}
