/*
 * Runs a bear trap that the player arms and that then catches any live NPC other than the player.
 * Init starts a player search with an activation radius of 12. Use shows the Active sprite and a
 * timer sign and, after DELAY, LaunchSearchVictimProcess swaps the player search for a search for
 * any live NPC. Activation deals damage within radius 15. Only if someone was hit does it leave
 * the trap spent and play the bear-trap sound.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTrapAi : UObjectBase
    {
        private const int DELAY = 2;
        private const int WEAPON_RADIUS = 15;
       
        public UObjTrapAi()
        {
        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody, Vector2.zero);
            _weapon.Radius = WEAPON_RADIUS;

            ActivationRadius = 12;
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            SearchMask = 6656;
            SetScoreOnKill(23);

            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("Use");
        }

        public override void Use()
        {
            base.Use();

            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            Used.SetActive(false);
            AddTimer(DELAY, LaunchSearchVictimProcess, true);

            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjTimerSign.ToString());
        }

        private void LaunchSearchVictimProcess()
        {
            // Clears the player search and the arming timer before the victim search starts, so
            // the two never run together.
            DeleteTimers();
            // Masks the player's id for the nearby search that follows.
            ObjectIdMask.Add(NpcController.GetPlayerId());
            OnLiveNearbyList.Add(Activation);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        public void Activation()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);

            // With no victim the trap stays armed and the search keeps running.
            if (_weapon.LastVictim != null)
            {
                Used.SetActive(true);
                HighLight.SetActive(false);
                Normal.SetActive(false);
                Active.SetActive(false);

                DeleteTimers();

                HideForcedUObjTypeAnimation();

                // play sound
                AudioController.Instance.PlayAudio(AudioController.Instance.S_BEAR_TRAP, AudioController.ChannelTypeE.Weapons);
                AudioController.Instance.SetSoundProps(AudioController.Instance.S_BEAR_TRAP, Clip.transform.position, 100, 50, Clip);
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
