/*
 * Runs a tent trap that burns a person inside it. Use adds the player's id to the weapon mask and
 * checks for a victim between the player and the tent. If the player is not in range, the trap
 * resets. Otherwise Activation sets the tent burning, shows the particles and InProgress objects
 * and makes nearby NPCs flee. With a victim, it plays the scream and later hides the body and
 * plays the burn animation. That animation ends in the Used state.
 */
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.UObjects;



namespace Assets.Scripts.SceneObjects
{
    public class UObjFireTentAi : UObjectBase
    {
        private bool waitForVictim = false;
        private tk2dSpriteAnimator InProgressAnimation;
        private tk2dSpriteAnimator _activeAnimation;
        private GameObject particlesEmitter;
        /// <summary>
        /// Kill radius passed to the weapon in Init.
        /// </summary>
        private int WEAPON_RADIUS = 35;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody, new Vector2());
            _weapon.Radius = WEAPON_RADIUS;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            StatusBarText = Lang.Transl("throw a person in tent and kindle it");
            // Unlike the other fire traps, the children here are looked up under gameObject rather
            // than under Clip.
            InProgressAnimation = GOManager.GetChildByName(gameObject, "InProgress").GetComponent<tk2dSpriteAnimator>();
            _activeAnimation = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            particlesEmitter = GOManager.GetChildByName(gameObject, "ParticlesEmitter");
            InProgressAnimation.gameObject.SetActive(false);
            SetScoreOnKill(23, Lang.Transl("tent combustion"));
            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
        }

        public override void Use()
        {
            base.Use();
           
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            var playerOnRange = CheckVictimBetweenPlayerAndTrapAndInflictDamage();
            if(!playerOnRange)
            {
                Reset();
                return;
            }

            // Activation runs whenever the player was in range, with or without a victim.
            Activation();
        }

        public void Activation()
        {
            Active.SetActive(true);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            //Now it's flame particles emmiter which will be changed when the fire would be over
            particlesEmitter.SetActive(true);
            InProgressAnimation.gameObject.SetActive(true);
            //launch running script                
            LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.RunAwayFromCrimeBeh, 40);

            // Without a victim, nothing after this point runs, so the tent is left burning and
            // never reaches the Used state.
            if (_weapon.LastVictim != null)
            {
                AudioController.Instance.PlayAudio(_weapon.LastVictim.GetBurningVictimScream(), AudioController.ChannelTypeE.Effects);
                AudioController.Instance.SetSoundProps(_weapon.LastVictim.GetBurningVictimScream(), Clip.transform.position, 100, 50);

                AddTimer(20, LaunchAnimation, true);
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }

        /// <summary>
        /// When the clip completes, Active, the particles and the animation are hidden and only
        /// Used stays visible.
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
                Active.SetActive(false);
                particlesEmitter.SetActive(false);
                InProgressAnimation.gameObject.SetActive(false);
            };
        }
    }
}
