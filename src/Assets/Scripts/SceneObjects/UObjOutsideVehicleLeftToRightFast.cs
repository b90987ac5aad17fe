/*
 * Drives a vehicle across the scene at a random moment and kills NPCs it passes as a road
 * accident. Init turns on the optional Wheels child, schedules Use, starts the RoadKill timer and
 * then deactivates the object. Use saves the clip's position, and DriveIn moves this transform
 * with a relative tween. When the tween finishes, ResetPosition writes the saved position back to
 * the clip. The defaultPosition field links Use to that completion callback.
 */
using System;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjOutsideVehicleLeftToRightFast : UObjectBase
    {
        private GameObject particlesEmitter;
        private Vector3 defaultPosition;
        private GameObject wheels;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            SearchMask = 6656;
            particlesEmitter = GOManager.GetChildByName(Clip, "ParticlesEmitter");
            wheels = GOManager.GetChildByName(Clip, "Wheels");
            if (wheels != null)
            {
                wheels.SetActive(true);
            }

            // Unity's int Random.Range never returns its upper bound, so the first Use comes after
            // a delay of 300 to 2999.
            AddTimer(UnityEngine.Random.Range(300, 3000), Use);
            HitAndRunTimer();

            Deactivate();
        }

        public override void Use()
        {
            defaultPosition = Clip.transform.position;
            DriveIn();
        }

        private void OnDestroy()
        {
            Destruct();
        }

        private void RoadKill()
        {
            var raycastPosition = GetRaycastPosition();
            // The sphere has a radius of 10 around the raycast point and only finds colliders in
            // the given layer mask. The check below skips the object's own collider by instance
            // id.
            var nearbyObjects = Physics.OverlapSphere(raycastPosition, 10f, 512);
            for (var i = 0; i < nearbyObjects.Length; i++)
            {
                if (gameObject.GetInstanceID() != nearbyObjects[i].gameObject.GetInstanceID())
                {
                    var npc = NpcController.GetNpcFromObject(nearbyObjects[i].gameObject);
                    // NPCs already marked dead or not killable are passed over, so a later timer
                    // tick does not kill the same NPC again.
                    if (npc != null && !npc.StatusData.IsDead && npc.StatusData.IsKillable)
                    {
                        // These flags are set before KillNpc, so the kill is recorded as an
                        // accident that is already reported and covered.
                        npc.StatusData.KilledWithAccident = true;
                        npc.StatusData.IsReportedToCops = true;
                        npc.StatusData.IsCovered = true;
                        NpcController.KillNpc(npc);
                        npc.ShowHorizontalRoadBloodTraceAndHideBody();
                    }
                }
            }
        }

        private void HitAndRunTimer()
        {
            AddTimer(2, RoadKill);
        }

        public void DriveIn()
        {
            // The true flag makes the -1000 on x an offset from the current local position. The
            // int Random.Range(4, 6) gives 4 or 5 seconds, and the linear ease keeps the speed
            // constant.
            HOTween.To(transform, UnityEngine.Random.Range(4, 6),
                new TweenParms()
                    .Prop("localPosition", new Vector3(-1000, 0, 0), true)
                    .Ease(EaseType.Linear)
                    .OnComplete(ResetPosition));
        }

        private void ResetPosition()
        {
            Clip.transform.position = defaultPosition;
        }
    }
}
