/*
 * A charging-bull trap. Init caches the Normal, Active and Used animators, sets the player search
 * mask and schedules one idle Normal animation after a random delay. Use hides Normal, shows
 * Active and plays the scream. When the Active clip completes, the bull switches to Used, starts
 * the step sound and a RoadKill timer, tweens itself 1000 units along local x, and schedules
 * AnimRunFrameRate. When the tween finishes, DeleteTimers clears whatever is still pending.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjBullAi : UObjectBase
    {
        private tk2dSpriteAnimator _activeAnim;
        private tk2dSpriteAnimator _usedAnim;
        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
           
            SearchMask = Level.Mask.PlayerMask;
          
            animationNormal = GOManager.GetChildByName(gameObject, "Normal").GetComponent<tk2dSpriteAnimator>();
            _activeAnim = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            _usedAnim = GOManager.GetChildByName(gameObject, "Used").GetComponent<tk2dSpriteAnimator>();
            StatusBarText = Core.Localization.Lang.Transl("make bull angry");
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            stopNormalAnim = true;
            // The integer Random.Range excludes its upper bound, so the delay is between 100 and
            // 299.
            AddTimer(Random.Range(100, 300), PlayNormalAnim, false);
        }

      

        #endregion

        #region Methods

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_BULL_SCREAM, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_BULL_SCREAM, Clip.transform.position, 100, 50, Clip);
            // The handler is installed after Active is enabled and runs each time the Active clip
            // completes.
            _activeAnim.AnimationCompleted = (a, b) =>
                {
                    Active.SetActive(false);
                    Used.SetActive(true);
                    HitAndRunTimer();
                    DriveIn();
                    AddTimer(15, AnimRunFrameRate, false);
                };
        }

        void RoadKill()
        {
             Vector3 pos  = GetRaycastPosition();
             // Gathers colliders within radius 10 of the raycast position. The layer mask 512 is 1
             // << 9, so only colliders on layer 9 are returned.
             Collider[] col = Physics.OverlapSphere(pos, 10f, 512);
            for (int i = 0; i < col.Length;i++ )
            {
                // Skips a collider on the bull's own GameObject.
                if (gameObject.GetInstanceID() != col[i].gameObject.GetInstanceID())
                {
                   var npc = NpcController.GetNpcFromObject(col[i].gameObject);
                   // Only living, killable NPCs are hit. Their accident, reported and covered
                   // flags are set before KillNpc, so those flags are already in place during that
                   // call.
                   if (npc != null && !npc.StatusData.IsDead && npc.StatusData.IsKillable)
                   {
                       npc.StatusData.KilledWithAccident = true;
                       npc.StatusData.IsReportedToCops = true;
                       npc.StatusData.IsCovered = true;
                       AudioController.Instance.PlayAudio(npc.GetVictimScream(), AudioController.ChannelTypeE.Effects);
                       AudioController.Instance.SetSoundProps(npc.GetVictimScream(), npc.GetNpcCompsData().Clip.transform.position, 100, 50);
                       NpcController.KillNpc(npc);
                       npc.ShowHorizontalRoadBloodTraceAndHideBody();
                   }
                }
            }
        }

        void HitAndRunTimer()
        {
            AudioController.Instance.PlayAudio(AudioController.Instance.S_BULL_STEP, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_BULL_STEP, Clip.transform.position, 100, 50, Clip);
            // RoadKill runs 2 after the step sound, which is shortly after the run starts.
            AddTimer(2, RoadKill,false);
        }

        void PlayNormalAnim()
        {
            animationNormal.Play();
        }

        void AnimRunFrameRate()
        {
            // Each call raises the Used clip's frame rate by one, making the run animation faster.
            // It is first scheduled 15 after the run begins.
            _usedAnim.ClipFps++;
        }

        public void DriveIn()
        {
            // The third Prop argument marks the target as relative, so the bull moves 1000 units
            // right of its current local position over 5 seconds. EaseInCubic makes it accelerate.
            // OnComplete deletes any timers still pending.
            Holoville.HOTween.HOTween.To(transform, 5f, new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(1000, 0, 0), true).Ease(Holoville.HOTween.EaseType.EaseInCubic).OnComplete(DeleteTimers));
        }

		private void OnDestroy()
		{
			Destruct();
		}

        #endregion
    }
}
