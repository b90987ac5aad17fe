/*
 * Runs a barbecue fire trap that burns a person thrown onto it. Use checks for a victim between
 * the player and the trap with the player's id added to the weapon mask. If the player is not in
 * range, the trap resets. Otherwise it fires the tutorial_trap trigger and runs Explosion.
 * Explosion hides the idle sprites. With a victim it plays the victim's scream, sends nearby NPCs
 * running and later hides the body and plays the burn animation, which leaves the Used sprite
 * showing. Without a victim it has the player say that a victim is needed and resets.
 */
using System;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using UnityEngine;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Audio;


namespace Assets.Scripts.SceneObjects
{
    public class UObjFireBBQAi : UObjectBase
    {
        private bool waitForVictim = false;
        private tk2dSpriteAnimator InProgressAnimation;
        private GameObject particlesEmitter;


        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody, new Vector2());
            _weapon.Radius = 26;
            // The player-in-range search is driven by the base class's RefreshRateSearch timer.
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            StatusBarText = Lang.Transl("throw person on fire");
            ActivationRadius = 10f;

            // The InProgress burn animation stays hidden until LaunchAnimation shows it. Both
            // InProgress and ParticlesEmitter are looked up under Clip.
            InProgressAnimation = GOManager.GetChildByName(Clip, "InProgress").GetComponent<tk2dSpriteAnimator>();
            particlesEmitter = GOManager.GetChildByName(Clip, "ParticlesEmitter");
            InProgressAnimation.gameObject.SetActive(false);
            SetScoreOnKill(23, Lang.Transl("explosion"));
            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
        }

        public override void Use()
        {
            base.Use();
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            var playerOnRange = CheckVictimBetweenPlayerAndTrapAndInflictDamage();
            if (!playerOnRange)
            {
                Reset();
                return;
            }

            // The tutorial trigger is sent only when the player was in range, before it is known
            // whether there was a victim.
            TriggerController.Instance.ProcessTriggerListener("tutorial_trap", String.Empty, 1);
            Explosion();
        }

        public void Explosion()
        {
            Used.SetActive(false);
            HighLight.SetActive(false);
            Active.SetActive(false);

            Debug.Log("Explosion="+_weapon.LastVictim);
            // LastVictim decides between the burn sequence and the reset with the player's line.
            if (_weapon.LastVictim != null)
            {
                AudioController.Instance.PlayAudio(_weapon.LastVictim.GetBurningVictimScream(), AudioController.ChannelTypeE.Effects);
                AudioController.Instance.SetSoundProps(_weapon.LastVictim.GetBurningVictimScream(), Clip.transform.position, 100, 50);
                //launch running script
                LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.RunAwayFromPleopleHen, 60);
                // The body is hidden after a delay of 20 rather than at once.
                AddTimer(20, LaunchAnimation, true);
            }
            else
            {
                NpcController.GetPlayer().GetDialogController().ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"), 50);
                Reset();
            }
           
        }

        /// <summary>
        /// The completion handler leaves the trap in its final burnt state: Used shown, and the
        /// particles and animation hidden. The handler calls nothing that returns the trap to
        /// Normal.
        /// </summary>
        private void LaunchAnimation()
        {
            _weapon.LastVictim.BaseAiComp.HideBody();
            InProgressAnimation.gameObject.SetActive(true);
            InProgressAnimation.Play();
            InProgressAnimation.AnimationCompleted = (a, b) =>
            {
                Normal.SetActive(false);
                Used.SetActive(true);
                particlesEmitter.SetActive(false);
                InProgressAnimation.gameObject.SetActive(false);
            };
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
