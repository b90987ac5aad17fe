/*
 * Turns a scene object into a lawn mower that the player starts and that drives itself 1000 units
 * to the left. While it drives, it kills NPCs in its path and hides them. Init sets the
 * target-sign animation, finds the particle emitter and starts the player search. Use shows the
 * Active visual and particles, starts the road-kill timer, starts the drive tween and plays the
 * mower sound at the clip's position. NPCs hit by the inherited road-kill logic are passed to the
 * RoadKillListener override, which chooses how each body is hidden.
 */
using System;
using UnityEngine;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using Assets.Scripts.Core.ParticlesSystem;
using Holoville.HOTween;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.SceneObjects
{
    public class UObjLawnMowerAi : UObjectBase
    {
        private GameObject particlesEmitter;
        
        public UObjLawnMowerAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            SearchMask = 6656;

            StatusBarText = Lang.Transl("start engine");
            
            // The target-sign animation marks the mower as an object the player can use.
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            
            particlesEmitter = GOManager.GetChildByName(Clip, "ParticlesEmitter");

            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
        }

        public override void Use()
        {
            base.Use();
            
            HighLight.SetActive(false);
            
            Active.SetActive(true);

            particlesEmitter.SetActive(true);
            
            HitAndRunTimer();
            DriveIn();
            AudioController.Instance.PlayAudio(AudioController.Instance.S_MOWER, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_MOWER, Clip.transform.position, 150f, 50f);
        }

        void OnDestroy()
        {
            Destruct();
        }

        /// <summary>
        /// Each NPC hit by the mower gets a separate 50/50 roll. Either a horizontal blood trace is
        /// shown with the body hidden, or the body is only hidden through its AI component.
        /// </summary>
        protected override void RoadKillListener(NpcBase npcObj)
        {
            if (UnityEngine.Random.Range(0f, 1f) < .5f)
            {
                npcObj.ShowHorizontalRoadBloodTraceAndHideBody();
            }
            else
            {
                npcObj.BaseAiComp.HideBody();
            }
        }

        private void HitAndRunTimer()
        {
            // The road-kill check is set on a repeating timer for as long as the object's timers
            // remain.
            AddTimer(2, RoadKill, false);
        }

        public void DriveIn()
        {
            // The true argument makes the localPosition target relative, so the mower moves 1000
            // units left of where it started. The cubic ease makes it speed up and then slow down
            // over 6 s.
            HOTween.To(transform, 6f, new TweenParms().Prop("localPosition", new Vector3(-1000, 0, 0), true).Ease(Holoville.HOTween.EaseType.EaseInOutCubic).
                OnComplete(() =>
                {
                    // Timers are deleted once the tween completes, so road kills happen only
                    // during the drive.
                    DeleteTimers();
                }));
        }
    }
}
