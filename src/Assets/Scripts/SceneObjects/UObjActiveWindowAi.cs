/*
 * Lets the player squeeze through a window between two child markers, Point1 and Point2. Use sends
 * the player's AI to whichever marker is farther from the player, plays a fabric-rustle sound at
 * the clip and raises SpawnMarioEvent. When the squeeze finishes, OnComplete clears the active
 * flag and a RELOAD_TIME timer sets it back, so Use returns early until the reload has elapsed.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjActiveWindowAi : UObjectBase
    {
        private const int RELOAD_TIME = 50;

        private GameObject Point1;
        private GameObject Point2;

        /// <summary>
        /// Gate checked at the top of Use. It starts true, turns false in OnComplete, and turns
        /// true again when the reload timer fires.
        /// </summary>
        private bool active = true;
        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            Normal.SetActive(true);
            animationHighLight = GOManager.GetChildByName(gameObject, "HighLight").GetComponent<tk2dSpriteAnimator>();
            animationNormal = GOManager.GetChildByName(gameObject, "Normal").GetComponent<tk2dSpriteAnimator>();
            syncAnimHighLight = false;
            HighLight.SetActive(false);
            SetInfinityAmmount();
            StatusBarText = Lang.Transl("squeeze");
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjDoorSign.ToString());


            // Both markers must exist under the clip, because Use reads their transforms directly.
            Point1 = GOManager.GetChildByName(Clip, "Point1");
            Point2 = GOManager.GetChildByName(Clip, "Point2");

        }

        #endregion

        #region Methods

        public override void Use()
        {
            if (!active) return;

            base.Use();
            Reset();
            Normal.SetActive(true);
            HighLight.SetActive(false);

            var player = NpcController.GetPlayer();

            var distanceToPoint1 = Vector2.Distance(player.GetNpcCompsData().Clip.transform.position, Point1.transform.position);
            var distanceToPoint2 = Vector2.Distance(player.GetNpcCompsData().Clip.transform.position, Point2.transform.position);


            // This picks the farther marker, which is the side of the window the player is not on.
            // For example, at 10 units from Point1 and 40 from Point2 the condition is false and
            // the player goes to Point2. Equal distances also pick Point2.
            if(distanceToPoint1 > distanceToPoint2)
            {
                NpcController.GetPlayer().BaseAiComp.SqueezeToPoint(Point1.transform.position, OnComplete);
            }
            else
            {
                NpcController.GetPlayer().BaseAiComp.SqueezeToPoint(Point2.transform.position, OnComplete);
            }

            AudioController.Instance.PlayAudio(AudioController.Instance.S_RUSTLE_FABRIC, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_RUSTLE_FABRIC, Clip.transform.position, 100, 50, Clip);
            SpawnMarioEvent();
        }


        /// <summary>
        /// Passed to SqueezeToPoint as the completion callback, so the reload window starts when
        /// the squeeze ends, not when Use is called.
        /// </summary>
        public void OnComplete()
        {
            active = false;
            AddTimer(RELOAD_TIME, () => active = true);
        }

        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
