/*
 * Replays the Normal child's sprite animation at random intervals taken from the
 * UObjAdditionalParams component on the clip. Init deactivates and locks the object. Only when
 * that component is present does Init schedule the first PlayAnim. PlayAnim then schedules itself
 * again with a freshly drawn delay, so playback repeats until timers are deleted. Without the
 * component, nothing here starts the animation.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjAnimatedObjectRandomTime : UObjectBase
    {
        private int _rand;
        private tk2dSpriteAnimator _anim;
        private UObjAdditionalParams additionalParams;
        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            Deactivate();

            _anim = GOManager.GetChildByName(gameObject, "Normal").GetComponent<tk2dSpriteAnimator>();
            additionalParams = Clip.GetComponent<UObjAdditionalParams>();

            if (additionalParams != null)
            {
               GenerateRandomRange();
               AddTimer(_rand,PlayAnim);
            }
            SetLocked(true);
            
        }

        private void GenerateRandomRange()
        {
            // Float Random.Range includes both ends, and the result is rounded. For example, a
            // range of (100, 300) might give 187.6, which becomes a 188 delay.
            _rand = Mathf.RoundToInt(Random.Range(additionalParams.AnimTimePlayRandomRange.x, additionalParams.AnimTimePlayRandomRange.y));
        }

        private void PlayAnim()
        {
            // Skipping Play while a cycle is still running keeps a short delay from cutting off
            // the current cycle.
            if (!_anim.Playing)
            {
                _anim.Play();
            }
            GenerateRandomRange();
            AddTimer(_rand, PlayAnim);
        }

       
        #endregion

        #region Destructors & Disposers

        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
