using Holoville.HOTween;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Train: pulls in across the level in 2 s, runs over whoever is on the track, lets its passengers
    /// out on arrival and pulls out in 1 s.
    /// </summary>
    public class NpcVehicleTrainAi : NpcVehicleBaseAi
    {
        public override void DriveIn()
        {
            if (VehiclePhase != DrivePhaseE.Reseted)
                return;
            base.DriveIn();
            HOTween.To(gameObject.transform, 2f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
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
