using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Green light. Decoration only: it locks itself and plays its Normal animation.
    /// </summary>
    public class UObjGreenLight : UObjectBase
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
