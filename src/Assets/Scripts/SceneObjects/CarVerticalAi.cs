using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Parked car the player sets rolling down the screen. It drives 1000 units down, keeps its
    /// draw depth in step with its height and runs over the people in its way, leaving vertical
    /// blood traces.
    /// </summary>
    public class CarVerticalAi : UObjectBase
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
            AddTimer(2, RoadKill, false);
            HOTween.To(transform, 5f, new TweenParms().Prop("localPosition", new Vector3(0, -1000, 0), true)
                .Ease(EaseType.EaseInCubic)
                .OnUpdate(() => GOManager.SetZ(Clip, GOManager.FixZIndex(gameObject.transform)))
                .OnComplete(DeleteTimers));
        }

        protected override void RoadKillListener(NpcBase npcObj)
        {
            npcObj.ShowVerticalRoadBloodTraceAndHideBody();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
