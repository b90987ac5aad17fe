using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Lift (roof or civil): rises or sinks along its vertical path in 4 s, lets its passengers out on
    /// arrival and goes back in 4 s. It runs nobody over.
    /// </summary>
    public class PoliceVehicleLiftAi : NpcVehicleBaseAi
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
            HOTween.To(gameObject.transform, 4f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
                VehiclePhase = DrivePhaseE.DrivedIn;
                GenerateNpc();
            }));
        }

        public override void DriveOut()
        {
            if (VehiclePhase != DrivePhaseE.DrivedIn && VehiclePhase != DrivePhaseE.Spawned)
                return;
            VehiclePhase = DrivePhaseE.DrivingOut;
            HOTween.To(gameObject.transform, 4f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInOutSine).OnComplete(Reset));
        }
    }
}
