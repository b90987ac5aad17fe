/*
 * A remote-control bomb that arms itself during Init. It builds a BombExplosion weapon with radius
 * 30, starts the beep sound at the clip, sets controlledRemotely, loads the emitter, shows the
 * timer sign, and schedules Use after STANDART_DELAY. Use goes straight to Explosion, which stops
 * the beep, applies the bomb damage at the clip position and fires the "bomb" trigger listener. It
 * then swaps _weapon for a GroupStunning weapon of radius 50, applies that at the same position,
 * hides the sign and starts the particles.
 */
using System;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Level;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
	public class UObjBombWithRemoteControlAi : UObjectBase
	{

	    #region Initialization

	    private GameObject ParticlesEmitterContainer;
	    private ZennerelEmitter zennerelEmiter;

		public override void Init(GameObject clip)
		{
			base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.BombExplosion, new Vector2());
            _weapon.Radius = 30;
			SearchMask = Level.Mask.PlayerMask;
			SetScoreOnKill(30, Lang.Transl("bomb explosion"));
            Normal.SetActive(true);
		    AudioController.Instance.PlayAudio(AudioController.Instance.S_BOMB_BEEP,
                AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_BOMB_BEEP, Clip.transform.position, 100, 50, Clip);
		    // Other code reads controlledRemotely; nothing in this class reads it.
		    controlledRemotely = true;

		    LoadParticlesEmiter();
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            AddTimer(STANDART_DELAY, Use);
        }

	    #endregion

	    #region Methods

	    public override void Use()
		{
            base.Use();
		    Explosion();
		    
		}

	    public void Explosion()
	    {
            Used.SetActive(true);
			HighLight.SetActive(false);
            Normal.SetActive(false);
		    Active.SetActive(false);
		    // The beep is stopped only here; OnDestroy does only base cleanup.
		    AudioController.Instance.StopAudio(AudioController.Instance.S_BOMB_BEEP);
			DamageController.PlayDamageInPosition(Clip.transform.position, _weapon);
		    TriggerController.Instance.ProcessTriggerListener("bomb", String.Empty);
		    // From this point _weapon holds the stun weapon, so the second damage pass covers
		    // radius 50 around the same point where the bomb hit radius 30.
		    _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.GroupStunning, new Vector2());
		    _weapon.Radius = 50;
		    _weapon.SoundString = new[] {string.Empty, string.Empty};
		    DamageController.PlayDamageInPosition(Clip.transform.position, _weapon);
            HideForcedUObjTypeAnimation();
            PlayParticleEmiter();
        }


	    private void OnDestroy()
	    {
	        Destruct();
	    }

	   

	    private void LoadParticlesEmiter()
	    {
	        ParticlesEmitterContainer = GOManager.GetChildByName(Clip, "ParticlesEmitterContainer");
	        // If the container is missing, zennerelEmiter stays null and PlayParticleEmiter does
	        // nothing.
	        if (ParticlesEmitterContainer != null)
	        {
	            zennerelEmiter = GOManager.GetChildByName(ParticlesEmitterContainer, "ParticlesEmitter").GetComponent<ZennerelEmitter>();
	        }
	    }

	    private void PlayParticleEmiter()
	    {
	        if (zennerelEmiter != null)
	        {
	            zennerelEmiter.PlayEmitter();
	        }
	    }

        #endregion
    }
}
