/*
 * Drives a boat that shows fake crew objects for the requested NPC types as it drives in. It also
 * schedules a message to the first object tagged TowerTrapSpawner, starts its motor sound tied to
 * the clip, and spawns its NPCs on arrival. Driving out tweens it to the leave point, then resets
 * it and stops the motor sound.
 */
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.SceneObjects
{
    public class NpcVehicleBoatCarAi : NpcVehicleBaseAi
    {
        private GameObject _fakePolice;
        private GameObject _fakeDoctors;
        private GameObject _fakeSwats;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _fakeDoctors = GOManager.GetChildByName(Clip, "FakeDoctors");
            _fakePolice = GOManager.GetChildByName(Clip, "FakePolice");
            _fakeSwats = GOManager.GetChildByName(Clip, "FakeSwat");
            // Lets the base RoadKill timer run over NPCs while the boat is moving.
            CanRoadKill = true;
        }

        public override void DriveIn()
        {
            if (VehiclePhase != DrivePhaseE.Reseted)
                return;
            // All fake groups are hidden first, so only those for the current SpawmNpcTypesList
            // are shown.
            _fakeDoctors.SetActive(false);
            _fakePolice.SetActive(false);
            _fakeSwats.SetActive(false);
            foreach (UObjectBase item in UObjectsController.GetList()) {
                var obj = item;
                if (obj.Tag == "TowerTrapSpawner") {
                    // Only the first matching object gets the message, after a 30-count timer. The
                    // timer is added before base.DriveIn and lasts until the next Reset.
                    AddTimer(30, () => { obj.Clip.SendMessage("DestroyBridgeMessage"); });
                    break;
                }
            }

            foreach (NpcAiController.NpcAiTypeE item in SpawmNpcTypesList)
            {
                // Types other than SWAT, Cop and Doctor show no fake crew.
                if (item == NpcAiController.NpcAiTypeE.SWAT)
                    _fakeSwats.SetActive(true);
                else if (item == NpcAiController.NpcAiTypeE.Cop)
                    _fakePolice.SetActive(true);
                else if (item == NpcAiController.NpcAiTypeE.Doctor)
                    _fakeDoctors.SetActive(true);

            }
            base.DriveIn();

            HOTween.To(this.gameObject.transform, 2f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
                VehiclePhase = DrivePhaseE.DrivedIn;
                GenerateNpc();
            }));
            AudioController.Instance.PlayAudio(AudioController.Instance.S_MOTOR_BOAT, AudioController.ChannelTypeE.Effects, true, false);
            // The motor sound is placed on the clip right after playback starts, and it stops only
            // when the drive-out tween completes.
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_MOTOR_BOAT, Clip.transform.position, 600, 50, Clip);
        }

        public override void DriveOut()
        {
            if (VehiclePhase != DrivePhaseE.DrivedIn && VehiclePhase != DrivePhaseE.Spawned)
                return;
            VehiclePhase = DrivePhaseE.DrivingOut;
            HOTween.To(this.gameObject.transform, 1f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInBack).OnComplete(() => {
                Reset();
                AudioController.Instance.StopAudio(AudioController.Instance.S_MOTOR_BOAT);
            }));
        }
    }
}
