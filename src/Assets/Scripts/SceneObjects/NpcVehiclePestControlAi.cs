using Holoville.HOTween;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Car of a visiting group (pest control, bodyguards, go-go girls, racer, mad pickup, dog car,
    /// pizza car, red cadillac): arrives in 3 s, lets its crew out on arrival and leaves in 1 s.
    /// </summary>
    public class NpcVehiclePestControlAi : NpcVehicleBaseAi
    {
        public override void DriveIn()
        {
            if (VehiclePhase != DrivePhaseE.Reseted)
                return;
            base.DriveIn();
            HOTween.To(gameObject.transform, 3f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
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
            HOTween.To(gameObject.transform, 1f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInBack).OnComplete(Reset));
        }
    }
}
