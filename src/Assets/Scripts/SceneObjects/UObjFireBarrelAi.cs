/*
 * Runs a fire barrel trap that starts lit. Init calls ActivateTrap, which shows the Active sprite
 * and starts the fire sound. It also adds the player's id to both the object and weapon masks. Use
 * goes straight to Explosion. If the player is out of range or no victim is found, Explosion calls
 * Reactivate and then ActivateTrap to restart the lit state. With a victim it plays the scream,
 * makes NPCs flee and later hides the body and plays the burn animation, which ends in the Used
 * state with the particles off.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using UnityEngine;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.UObjects;

namespace Assets.Scripts.SceneObjects
{
    public class UObjFireBarrelAi : UObjectBase
    {
        private bool waitForVictim = false;
        private tk2dSpriteAnimator InProgressAnimation;
        private GameObject particlesEmitter;
        private GameObject altActiveHighlight;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody, new Vector2());
            _weapon.Radius = 20;
            // The player-in-range search is driven by the base class's RefreshRateSearch timer.
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            // animationHighLight is taken from the ActiveHighlight child rather than from the base
            // highlight. HighLight itself is left unchanged until ChangeHighlight runs.
            altActiveHighlight = GOManager.GetChildByName(Clip, "ActiveHighlight");
            animationHighLight = altActiveHighlight.GetComponent<tk2dSpriteAnimator>();

            InProgressAnimation = GOManager.GetChildByName(Clip, "InProgress").GetComponent<tk2dSpriteAnimator>();
            particlesEmitter = GOManager.GetChildByName(Clip, "ParticlesEmitter");
            InProgressAnimation.gameObject.SetActive(false);
            SetScoreOnKill(23, Lang.Transl("barrel explosion"));
            Normal.SetActive(true);
            StatusBarText = Lang.Transl("push man into the fire");
            // The barrel is lit from the start, and the particles are switched on with it.
            ActivateTrap();
            particlesEmitter.SetActive(true);
        }

        public override void Use()
        {
            base.Use();
            Explosion();
        }

        /// <summary>
        /// Puts the barrel in its burning state and starts the fire sound. The sound stops only
        /// after a successful kill. This runs again after every failed attempt, so the player id is
        /// added to both masks each time.
        /// </summary>
        private void ActivateTrap()
        {
            Normal.SetActive(false);
            Active.SetActive(true);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_FIRE, AudioController.ChannelTypeE.Effects, true, false);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_FIRE, Normal.transform.position, 150, 50);
            ObjectIdMask.Add(NpcController.GetPlayerId());
            _weapon.MaskId.Add(NpcController.GetPlayerId());
        }

        /// <summary>
        /// On either failure path the trap is first reactivated and then lit again. The early
        /// returns mean the fire sound keeps playing on those paths.
        /// </summary>
        public void Explosion()
        {
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            var playerOnRange = CheckVictimBetweenPlayerAndTrapAndInflictDamage();
            if (!playerOnRange)
            {
                Reactivate();
                ActivateTrap();
                return;
            }

            if (_weapon.LastVictim != null)
            {
                AudioController.Instance.PlayAudio(_weapon.LastVictim.GetBurningVictimScream(), AudioController.ChannelTypeE.Effects);
                AudioController.Instance.SetSoundProps(_weapon.LastVictim.GetBurningVictimScream(), Clip.transform.position, 100, 50);
                // The Active sprite stays visible through the kill until LaunchAnimation hides it.
                Used.SetActive(false);
                HighLight.SetActive(false);
                Normal.SetActive(false);
                Active.SetActive(true);
                //launch running script                
                LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.RunAwayFromCrimeBeh, 40);
                AddTimer(20, LaunchAnimation, true);
            }
            else
            {
                NpcController.GetPlayer().GetDialogController().ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"), 50);
                Reactivate();
                ActivateTrap();
                return;
            }
            // Reached only after a victim was found, so only a successful kill stops the fire
            // sound.
            AudioController.Instance.StopAudio(AudioController.Instance.S_FIRE);
        }

        private void OnDestroy()
        {
            Destruct();
        }

        /// <summary>
        /// After this, the HighLight.SetActive calls in Explosion act on the ActiveHighlight child.
        /// </summary>
        private void ChangeHighlight()
        {
            HighLight = altActiveHighlight;
        }

        /// <summary>
        /// The Active sprite is hidden here so the InProgress burn animation replaces it. On
        /// completion the barrel stays Used with no particles.
        /// </summary>
        private void LaunchAnimation()
        {
            Active.SetActive(false);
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
    }
}
