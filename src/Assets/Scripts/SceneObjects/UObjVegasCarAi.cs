using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Sports car the player starts. It races 1000 units left and runs over the people in its
    /// way; each body is left as a blood trace or hidden, at even odds.
    /// </summary>
    public class UObjVegasCarAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            SearchMask = 6656;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("start engine");
        }

        /// <summary>
        /// How far the drive takes the car along x.
        /// </summary>
        protected virtual float DriveX
        {
            get { return -1000; }
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);
            PlayUseActiveSound();
            AddTimer(2, RoadKill, false);
            HOTween.To(transform, 4f, new TweenParms().Prop("localPosition", new Vector3(DriveX, 0, 0), true)
                .Ease(EaseType.EaseInCubic).OnComplete(DeleteTimers));
        }

        protected override void RoadKillListener(NpcBase npcObj)
        {
            if (Random.Range(0f, 1f) < .5f)
            {
                npcObj.ShowHorizontalRoadBloodTraceAndHideBody();
            }
            else
            {
                npcObj.BaseAiComp.HideBody();
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
