/*
 * Drives an ambulance that sets its siren sound, moves to the arrival point in 3 seconds and
 * spawns its NPCs on arrival. On drive-out it shows its wheels, pulls away to the leave point in 1
 * second and resets.
 */
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.SceneObjects
{
    public class NpcVehicleAmbulanceCarAi : NpcVehicleBaseAi
    {
        public override void DriveIn()
        {
            if (VehiclePhase != DrivePhaseE.Reseted)
                return;
            // Must be assigned before base.DriveIn, which plays soundSiren for ambulance-type
            // vehicles.
            soundSiren = AudioController.Instance.S_AMBULANCE;
            base.DriveIn();

            HOTween.To(this.gameObject.transform, 3f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
                VehiclePhase = DrivePhaseE.DrivedIn;
                GenerateNpc();
            }));
        }

        public override void DriveOut()
        {
            if (VehiclePhase != DrivePhaseE.DrivedIn && VehiclePhase != DrivePhaseE.Spawned)
                return;
            VehiclePhase = DrivePhaseE.DrivingOut;
            // GenerateNpc hides the wheels after spawning, so this shows them again for the
            // departure.
            OnStartDriveOut();
            HOTween.To(this.gameObject.transform, 1f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInBack).OnComplete(Reset));
        }
    }
}
