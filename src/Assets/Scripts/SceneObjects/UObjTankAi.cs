/*
 * Drives a tank onto the scene on its own and has it shell zombies. Init schedules Use after a
 * delay of 100, and Use tweens the tank in and schedules the first fire check and destruction
 * check. CheckVictimAndFire fires only at live NPCs whose clip name contains "Zombie", with a
 * short head recoil run through a TaskExecutor, and counts misses in checkNoFire.
 * CheckForDestruction counts live zombies around DestructionAnchor and wrecks the tank once three
 * or more are there. DestroyTank then deletes all timers, which ends both checks.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core.TaskManager;
using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;
using Holoville.HOTween;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.ParticlesSystem;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTankAi : UObjectBase
    {
        private tk2dSpriteAnimator headAnim;
        private tk2dSpriteAnimator fireAnim;
        private GameObject head;
        private GameObject destructionAnchor;
        /// <summary>
        /// Counts checks that found no target. A hit does not clear it, so it totals misses since
        /// the last reset; when it passes 10, on the 11th miss, StayOnWatch runs and it goes back
        /// to 0.
        /// </summary>
        private int checkNoFire;
        private ZennerelEmitter _emmiterFire;
        
        /// <summary>
        /// Queues the recoil steps so the head can move forward, wait and move back without
        /// blocking the check.
        /// </summary>
        TaskExecutor taskManager = new TaskExecutor();

        public UObjTankAi() { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.TankFire, Vector2.zero);
            SearchMask = 6656;
            StatusBarText = Lang.Transl("Start The Engine");
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());

            head = GOManager.GetChildByName(Normal, "Head");
            headAnim = head.GetComponent<tk2dSpriteAnimator>();

            fireAnim = GOManager.GetChildByName(Normal, "TankFire").GetComponent<tk2dSpriteAnimator>();
            destructionAnchor = GOManager.GetChildByName(Clip, "DestructionAnchor");
            _emmiterFire = GOManager.GetChildByName(Clip, "EmmiterFire").GetComponent<ZennerelEmitter>();

            // The tank starts by itself, without the player using it.
            AddTimer(100, Use, true);
        }

        public override void Use()
        {
            base.Use();
            DriveIn();
            AddTimer(30, CheckForDestruction);
            AddTimer(20, CheckVictimAndFire);
        }

        private void OnDestroy()
        {
            Destruct();
        }

        private void HitAndRunTimer()
        {
        }

        protected override void RoadKillListener(NpcBase npcObj)
        {
            // Each run-over NPC gets an even chance of either a horizontal blood trace with the
            // body hidden or the body simply hidden.
            if (Random.Range(0f, 1f) < 0.5f)
            {
                npcObj.ShowHorizontalRoadBloodTraceAndHideBody();
            }
            else
            {
                npcObj.BaseAiComp.HideBody();
            }
        }

        public void DriveIn()
        {
            // Moves the tank 350 units left of where it stands over 5 seconds, because the tween
            // is relative. EaseOutBack overshoots slightly before it settles, and only then does
            // the head go on watch.
            HOTween.To(transform, 5, new TweenParms()
            .Prop("localPosition", new Vector3(-350, 0, 0), true)
            .Ease(EaseType.EaseOutBack).OnComplete(() =>
            {
                StayOnWatch();
            }));
        }

        public void StayOnWatch()
        {
            // Guards against a missing animator or a missing OnWatch clip, so a tank without that
            // clip just skips the animation.
            if (headAnim != null && headAnim.GetClipByName("OnWatch") != null)
                headAnim.Play("OnWatch");
        }

        public void CheckVictimAndFire()
        {
            // No shot is fired while the OnWatch clip is playing.
            if (headAnim.IsPlaying("OnWatch"))
                return;

            bool hasInflictDamage = false;

            NpcBase victim = DamageController.AvailableVictim(_weapon, GetRaycastPosition(), null);
            if (victim != null && victim.GetNpcCompsData().Clip.name.Contains("Zombie") && !victim.StatusData.IsDead)
            {
                DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon, null);
                if (fireAnim.GetClipByName("Fire") != null)
                    fireAnim.Play("Fire");

                // The start position is captured once so the second task returns the head to
                // exactly that point: a head at x=100 jumps to 105 and, after the pause of 5, goes
                // back to 100.
                Vector3 pos = head.transform.position;
                taskManager.AddInstantTask(new TaskAction(() =>
                {
                    head.transform.position = new Vector3(pos.x + 5, pos.y, pos.z);
                }));

                taskManager.Pause(5);
                taskManager.AddInstantTask(new TaskAction(() =>
                {
                    head.transform.position = new Vector3(pos.x, pos.y, pos.z);
                }));
                hasInflictDamage = true;

                if (_emmiterFire != null)
                {
                    _emmiterFire.PlayEmitter();
                }

                // play sound
                AudioController.Instance.PlayAudio(AudioController.Instance.S_TANK_FIRE, AudioController.ChannelTypeE.Weapons);
                AudioController.Instance.SetSoundProps(AudioController.Instance.S_TANK_FIRE, Clip.transform.position, 100, 50, Clip);
            }

            if (!hasInflictDamage)
            {
                checkNoFire++;
            }

            if (checkNoFire > 10)
            {
                StayOnWatch();
                checkNoFire = 0;
            }
        }

        public void CheckForDestruction()
        {
            int numZombies = 0;

            // Проверяем все коллайдеры в радиусе destructionAnchor
            Collider[] hitColliders = Physics.OverlapSphere(destructionAnchor.transform.position, 50f, 512);
            for (int i = 0; i < hitColliders.Length; i++)
            {
                // The tank's own collider is skipped so it is never counted.
                if (gameObject.GetInstanceID() != hitColliders[i].gameObject.GetInstanceID())
                {
                    NpcBase victim = NpcController.GetNpcFromObject(hitColliders[i].gameObject);
                    if (victim != null && victim.GetNpcCompsData().Clip.name.Contains("Zombie") && !victim.StatusData.IsDead)
                        numZombies++;
                }
            }

            // Если 3 и более зомби - уничтожаем танк
            if (numZombies >= 3)
            {
                DestroyTank();
            }
        }

        public void DestroyTank()
        {
            if (headAnim != null) headAnim.Stop();
            if (fireAnim != null) fireAnim.Stop();

            Normal.SetActive(false);
            Used.SetActive(true);
            // Deleting the timers stops the pending fire and destruction checks, so a wrecked tank
            // neither shoots nor is wrecked again.
            DeleteTimers();
        }
    }
}
