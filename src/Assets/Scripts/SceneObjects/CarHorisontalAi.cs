using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Parked car the player sets rolling. It drives 1000 units left and runs over the people in
    /// its way, leaving horizontal blood traces.
    /// </summary>
    public class CarHorisontalAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            SearchMask = 6656;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("release the handbrake");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);
            PlayUseActiveSound();
            // Road kill is polled for the whole drive; the end of the drive deletes the timers.
            AddTimer(2, RoadKill, false);
            HOTween.To(transform, 5f, new TweenParms().Prop("localPosition", new Vector3(-1000, 0, 0), true)
                .Ease(EaseType.EaseInCubic).OnComplete(DeleteTimers));
        }

        protected override void RoadKillListener(NpcBase npcObj)
        {
            npcObj.ShowHorizontalRoadBloodTraceAndHideBody();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
