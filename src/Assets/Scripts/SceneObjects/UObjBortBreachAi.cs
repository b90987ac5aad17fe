/*
 * A reusable throw-overboard trap. Use shows Active and calls InflictDamage. InflictDamage adds
 * the player's ID to the weapon's MaskId and asks CheckVictimBetweenPlayerAndTrapAndInflictDamage
 * for a hit, and on a miss it calls Reactivate and returns. On a hit, the shark animator plays.
 * After 20, LaunchAnimation hides the last victim's body and schedules Reload after RELOAD_TIME.
 * Reload hides Used, calls Reset and hides Normal again.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Level;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjBortBreachAi : UObjectBase
    {
        /// <summary>
        /// Delay between a hit and Reload, in AddTimer's units.
        /// </summary>
        public const int RELOAD_TIME = 100;
        private tk2dSpriteAnimator sharkAnimator;

        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody, new Vector2());
            _weapon.SoundString = AudioController.Instance.S_SHARK_ATTACK;
            _weapon.Radius = 25;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = Level.Mask.PlayerMask;
            StatusBarText = Lang.Transl("throw person from the bort"); 
            SetScoreOnKill(23, Lang.Transl("person is falling"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            // The shark animator lives on the Active child, and Use switches that child on before
            // playing it.
            sharkAnimator = Active.GetComponent<tk2dSpriteAnimator>();
            Normal.SetActive(false);
        }

        #endregion

        #region Methods

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);
            InflictDamage();
        }

        public void InflictDamage()
        {
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            var isInflictDamage = CheckVictimBetweenPlayerAndTrapAndInflictDamage();
            // On a miss the trap is re-armed at once, and no animation or reload timer is
            // scheduled.
            if (!isInflictDamage)
            {
                Reactivate();
                return;
            }
        

            if (sharkAnimator != null)
            {
                sharkAnimator.Play();
            }
            AddTimer(20, LaunchAnimation);
          
        }

        private void LaunchAnimation()
        {
            // If the weapon recorded no victim, no body is hidden, but the reload is still
            // scheduled.
            if (_weapon.LastVictim != null)
            {
                _weapon.LastVictim.BaseAiComp.HideBody();
            }
            AddTimer(RELOAD_TIME, Reload);
        }

        private void Reload()
        {
            Used.SetActive(false);
            Reset();
            // Normal is hidden after Reset, which returns the trap to the visual state Init left
            // it in.
            Normal.SetActive(false);
        }



        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
