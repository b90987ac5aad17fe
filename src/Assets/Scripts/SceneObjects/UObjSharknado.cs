using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Shark thrown out by the tornado (its SharknadoSpawner). It cannot be used: it flies 1000
    /// units left, runs over the people in its way and removes itself at the end.
    /// </summary>
    public class UObjSharknado : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            SetLocked(true);
            Deactivate();
            // The spawner places the clip after Init, so the flight starts one step later.
            AddTimer(1, Fly);
        }

        private void Fly()
        {
            AddTimer(2, RoadKill, false);
            HOTween.To(transform, 3f, new TweenParms().Prop("localPosition", new Vector3(-1000, 0, 0), true)
                .Ease(EaseType.Linear).OnComplete(() => UObjectsController.DestructUObject(this)));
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
