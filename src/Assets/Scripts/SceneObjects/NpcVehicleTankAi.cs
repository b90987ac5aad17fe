using Holoville.HOTween;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Tank: rolls in over 6 s, lets its crew out on arrival and rolls off in 4 s.
    /// </summary>
    public class NpcVehicleTankAi : NpcVehicleBaseAi
    {
        public override void DriveIn()
        {
            if (VehiclePhase != DrivePhaseE.Reseted)
                return;
            base.DriveIn();
            HOTween.To(gameObject.transform, 6f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
                VehiclePhase = DrivePhaseE.DrivedIn;
                GenerateNpc();
            }));
        }

        public override void DriveOut()
        {
            if (VehiclePhase != DrivePhaseE.DrivedIn && VehiclePhase != DrivePhaseE.Spawned)
                return;
            VehiclePhase = DrivePhaseE.DrivingOut;
            OnStartDriveOut();
            HOTween.To(gameObject.transform, 4f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInSine).OnComplete(Reset));
        }
    }
}
