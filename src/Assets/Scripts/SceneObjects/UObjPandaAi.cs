/*
 * Panda enclosure trap that kills a victim near the raycast point, hides the body, and then sleeps
 * before it can be used again. Init builds the weapon (radius 25, panda sound), finds the Active
 * and Normal animators and both cage children, and starts the Walk loop. Use adds the player to
 * the weapon's mask, quits if IsAvailableVictim fails, then fires the weapon. A hit leads to
 * Activation and a miss to Reload. When the active clip ends, the cage is swapped for the bloody
 * one, Sleeping plays, and Reactivate runs after DELAY (50 * 20 = 1000).
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using Pathfinding;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjPandaAi : UObjectBase
    {
        private int WEAPON_RADIUS = 25;

        private bool waitForVictim;
        private tk2dSpriteAnimator _activeAnimation;
        private GameObject _cage;
        private GameObject _cageWithBlood;
        private int TIME_ANIM = 200;
        private int DELAY = 50 * 20;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody);
            _weapon.Radius = WEAPON_RADIUS;
            _weapon.SoundString = AudioController.Instance.S_PANDA;
            StatusBarText = Lang.Transl("throw person");
            _activeAnimation = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            animationNormal = GOManager.GetChildByName(gameObject, "Normal").GetComponent<tk2dSpriteAnimator>();
            _cage = GOManager.GetChildByName(gameObject, "Cage");
            _cageWithBlood = GOManager.GetChildByName(gameObject, "CageWithBlood");
            SetScoreOnKill(23,
                Lang.Transl("killing panda"));
            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            animationNormal.Play("Walk");
        }

        public override void Use()
        {
            base.Use();
            // The player's id goes into the weapon's mask before damage is dealt so the player is
            // not hit. The id is added again on each call.
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            if (!IsAvailableVictim())
            {
                return;
            }

            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            // LastVictim is how this method tells whether PlayDamageInPosition hit anyone.
            if (_weapon.LastVictim != null)
            {
                Activation();
            }
            else
            {
                Reload();
            }
        }

        private void Reload()
        {
            NpcController.GetPlayer().GetDialogController().ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"));
            Reset();
        }

        public void Activation()
        {
            Active.SetActive(true);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            _activeAnimation.Play();
            // Nearby NPCs switch to the run-away behaviour as soon as the kill animation starts,
            // not when it ends.
            LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.RunAwayFromCrimeBeh);
            // This handler is assigned, not added, so it replaces any earlier one. It only runs
            // once the active clip has played through.
            _activeAnimation.AnimationCompleted = (a, b) =>
            {
                Normal.SetActive(true);
                // The frame is reset so the next Activation starts the clip from the beginning.
                _activeAnimation.StopAndResetFrame();
                Active.SetActive(false);
                _cage.SetActive(false);
                _cageWithBlood.SetActive(true);
                // Reactivate puts the panda back to Walk and resets the object after DELAY (1000).
                AddTimer(DELAY, Reactivate, true);
                animationNormal.Play("Sleeping");
            };
        }

        private void Reactivate()
        {
            animationNormal.Play("Walk");
            Reset();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
