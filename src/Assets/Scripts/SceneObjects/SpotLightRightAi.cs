using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Spotlight sweeping from the right. Decoration only: it locks itself and plays its Normal animation.
    /// </summary>
    public class SpotLightRightAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            SetLocked(true);
            Normal.GetComponent<tk2dSpriteAnimator>().Play();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
