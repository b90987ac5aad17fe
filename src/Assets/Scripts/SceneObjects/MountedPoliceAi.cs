using Holoville.HOTween;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Mounted police: rides in over 4 s, lets its riders down on arrival and rides off in 2 s.
    /// </summary>
    public class MountedPoliceAi : NpcVehicleBaseAi
    {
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
            OnStartDriveOut();
            HOTween.To(gameObject.transform, 2f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInSine).OnComplete(Reset));
        }
    }
}
