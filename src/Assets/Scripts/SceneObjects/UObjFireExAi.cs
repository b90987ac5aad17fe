/*
 * Runs a fire extinguisher trap that the player arms and that then waits for someone to come near.
 * Use shows the Active sprite, starts the gas sound and shows the timer sign. After STANDART_DELAY
 * it calls LaunchSearchVictimProcess, which replaces the player search with a search for any
 * living NPC other than the player. When one is found, Explosion switches to the Used sprite and
 * clears the timers. It then stops the gas sound, applies the stun-with-water weapon at the trap's
 * position, plays the extinguisher sound and hides the timer sign.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;


namespace Assets.Scripts.SceneObjects
{
    public class UObjFireExAi : UObjectBase
    {
        private const int DELAY = 200;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.StunWithWaterSpot, new Vector2());
            // Before Use, the trap only searches for the player.
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            StatusBarText = Lang.Transl("mar extinguisher");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);

            AudioController.Instance.PlayAudio(AudioController.Instance.S_GAS, AudioController.ChannelTypeE.Effects, true, false);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_GAS, Clip.transform.position, 100, 50, Clip);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            // Arming takes effect after STANDART_DELAY, not immediately.
            AddTimer(STANDART_DELAY, LaunchSearchVictimProcess, true);
        }

        public void LaunchSearchVictimProcess()
        {
            // The existing timers are deleted before the new live-in-range search timer is added.
            // Adding the player's id to ObjectIdMask and registering Explosion in OnLiveNearbyList
            // means any other living NPC nearby sets it off.
            DeleteTimers();
            ObjectIdMask.Add(NpcController.GetPlayerId());
            OnLiveNearbyList.Add(Explosion);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        public void Explosion()
        {
            Used.SetActive(true);
            Normal.SetActive(false);
            Active.SetActive(false);
            // The timers are deleted so the search stops and Explosion runs only once per arming.
            DeleteTimers();

            AudioController.Instance.StopAudio(AudioController.Instance.S_GAS);
            // Damage is applied at the trap's position and no radius is set here, so the reach
            // comes from how the stun weapon was created.
            DamageController.PlayDamageInPosition(Clip.transform.position, _weapon);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_EXTINGUISHER, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_EXTINGUISHER, Clip.transform.position, 100, 50, Clip);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
