/*
 * Makes a background object that, after a random delay, flies 1000 units to the left over 5 s and
 * then snaps back to where it started. Init finds the particle emitter, schedules Use after 3600
 * to 17999 timer units and deactivates the object. Use records the current position and starts
 * DriveIn. DriveIn's tween ends in ResetPosition, which restores that position. RoadKill and
 * HitAndRunTimer hold the code that kills NPCs in the object's path, using the same sphere test as
 * the outside vehicle.
 */
using System;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Assets.Scripts.Controllers.Npc;
using Holoville.HOTween;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;

namespace Assets.Scripts.SceneObjects
{
    public class UObjOutsideFlyRightToLeft : UObjectBase
    {
        private GameObject particlesEmitter, wheels;
        private Vector3 defaultPosition;

        public UObjOutsideFlyRightToLeft()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            SearchMask = 6656;
            particlesEmitter = GOManager.GetChildByName(Clip, "ParticlesEmitter");

            // The null check means nothing happens here unless wheels has been assigned.
            if (wheels != null)
            {
                wheels.SetActive(true);
            }

            // The integer Random.Range excludes 18000, so the delay falls between 3600 and 17999
            // timer units.
            AddTimer(UnityEngine.Random.Range(3600, 18000), Use, false);
            
            Deactivate();
        }

        public override void Use()
        {
            // The start position is saved on every Use, so ResetPosition returns the object to
            // where this flight began.
            defaultPosition = Clip.transform.position;

            DriveIn();
        }

        void OnDestroy()
        {
            Destruct();
        }

        private void RoadKill()
        {
            Vector3 position = GetRaycastPosition();
            // The overlap sphere has a radius of 10, is centred on GetRaycastPosition, and is
            // given 512 as the layer mask.
            Collider[] col = Physics.OverlapSphere(position, 10f, 512);
            for (int i = 0; i < col.Length; i++)
            {
                if (gameObject.GetInstanceID() != col[i].gameObject.GetInstanceID())
                {
                    NpcBase npcObj = NpcController.GetNpcFromObject(col[i].gameObject);
                    // Only living, killable NPCs are affected, and each is marked as an accident
                    // that is already reported and covered before it is killed.
                    if (npcObj != null && !npcObj.StatusData.IsDead && npcObj.StatusData.IsKillable)
                    {
                        npcObj.StatusData.KilledWithAccident = true;
                        npcObj.StatusData.IsReportedToCops = true;
                        npcObj.StatusData.IsCovered = true;
                        NpcController.KillNpc(npcObj);
                        npcObj.ShowHorizontalRoadBloodTraceAndHideBody();
                    }
                }
            }
        }

        private void HitAndRunTimer()
        {
            AddTimer(2, RoadKill, false);
        }

        public void DriveIn()
        {
            // The true argument makes the target relative, so the object moves 1000 units left of
            // its position at the moment Use is called.
            HOTween.To(transform, 5f, new TweenParms().Prop("localPosition", new Vector3(-1000, 0, 0), true).Ease(Holoville.HOTween.EaseType.Linear).
                OnComplete(ResetPosition));
            
        }

        private void ResetPosition()
        {
            // Restoring the world position recorded by Use undoes the relative tween.
            Clip.transform.position = defaultPosition;
        }
    }
}
