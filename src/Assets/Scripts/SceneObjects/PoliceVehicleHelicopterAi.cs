using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Police helicopter: descends in 8 s, drops its crew on arrival and flies off in 5 s. It runs
    /// nobody over.
    /// </summary>
    public class PoliceVehicleHelicopterAi : NpcVehicleBaseAi
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            CanRoadKill = false;
        }

        public override void DriveIn()
        {
            if (VehiclePhase != DrivePhaseE.Reseted)
                return;
            base.DriveIn();
            HOTween.To(gameObject.transform, 8f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
                VehiclePhase = DrivePhaseE.DrivedIn;
                GenerateNpc();
            }));
        }

        public override void DriveOut()
        {
            if (VehiclePhase != DrivePhaseE.DrivedIn && VehiclePhase != DrivePhaseE.Spawned)
                return;
            VehiclePhase = DrivePhaseE.DrivingOut;
            HOTween.To(gameObject.transform, 5f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInOutSine).OnComplete(Reset));
        }
    }
}
