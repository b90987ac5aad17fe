/*
 * Same road-accident vehicle as the fast variant, but it waits longer before driving and always
 * takes 5 seconds to cross. Init turns on the optional Wheels child, schedules Use after 3600 to
 * 17999 (the int Random.Range excludes 18000), starts RoadKill at an interval of 2 and deactivates
 * the object. Use stores the clip position, DriveIn tweens the transform 1000 along negative local
 * x, and ResetPosition restores the stored position when the tween completes.
 */
using System;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjOutsideVehicleRightToLeft : UObjectBase
    {
        private GameObject particlesEmitter;
        private GameObject wheels;
        private Vector3 defaultPosition;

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

            AddTimer(UnityEngine.Random.Range(3600, 18000), Use);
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
            // Only colliders in the mask within 10 units of the raycast point are checked. The
            // object's own collider is skipped by comparing instance ids.
            var nearbyObjects = Physics.OverlapSphere(raycastPosition, 10f, 512);
            for (var i = 0; i < nearbyObjects.Length; i++)
            {
                if (gameObject.GetInstanceID() != nearbyObjects[i].gameObject.GetInstanceID())
                {
                    var npc = NpcController.GetNpcFromObject(nearbyObjects[i].gameObject);
                    // Dead or unkillable NPCs are skipped, so ticks that repeat while an NPC is
                    // still in range do not kill it twice.
                    if (npc != null && !npc.StatusData.IsDead && npc.StatusData.IsKillable)
                    {
                        // The accident, reported and covered flags must be set before KillNpc
                        // runs, so the death is handled as a covered accident.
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
            // The move is relative and linear: each run shifts the transform by -1000 on x from
            // wherever it stands, over a fixed 5 seconds.
            HOTween.To(transform, 5,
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
