/*
 * Turns a scene object into a body-hiding trap that the player triggers, with its own sound, and
 * that can also be armed to wait for any living object. Init builds the KillAndHideBody weapon and
 * starts the player search timer. Use plays the box-cover sound positioned at the clip and then
 * calls InflictDamage. If the weapon's LastVictim is null after the damage call, InflictDamage
 * rolls the object back to its Normal, reactivated state and restarts the player search, so a use
 * that hits nobody is not spent.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjKillAndHideBodyAi : UObjectBase
    {
        public const int RELOAD_TIME = 100;

        public UObjKillAndHideBodyAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody,
                Vector2.zero);

            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);

            SearchMask = 6656;

            StatusBarText = Lang.Transl("use");

            SetScoreOnKill(23, Lang.Transl("kill and hide body"));

            // This second assignment overwrites the "use" text set a few lines earlier, so "throw
            // person" is the status bar text after Init.
            StatusBarText = Lang.Transl("throw person");
        }

        public override void Use()
        {
            base.Use();
            
            HighLight.SetActive(false);
            
            AudioController.Instance.PlayAudio(AudioController.Instance.S_BOX_COVER, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_BOX_COVER, Clip.transform.position, 100f, 50f, Clip);
            
            // The player's id is added to the weapon's MaskId before InflictDamage applies the
            // weapon.
            _weapon.MaskId.Add(NpcController.GetPlayerId());

            InflictDamage();
        }

        public void LaunchSearchVictimProcess()
        {
            
            // The player search is dropped, and from here on the trap waits on
            // SearchAnyLiveInRange, which calls InflictDamage through OnLiveNearbyList.
            DeleteTimers();

            ObjectIdMask.Add(NpcController.GetPlayerId());

            OnLiveNearbyList.Add(InflictDamage);

            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        public void InflictDamage()
        {
            Used.SetActive(true);
            Normal.SetActive(false);
            
            // DeleteTimers removes both kinds of search before the damage is dealt. The no-victim
            // branch below therefore has to add the player search back by hand.
            DeleteTimers();
            
            DamageController.PlayDamageInPosition(Clip.transform.position, _weapon);

            // LastVictim is read only after PlayDamageInPosition has run, so it reflects the
            // outcome of this shot. When it is null, the Used visual shown above is reverted right
            // away.
            if (_weapon.LastVictim == null)
            {
                Used.SetActive(false);
                Normal.SetActive(true);

                Reactivate();
                AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            }
        }

        private void Reload()
        {
            Normal.SetActive(true);
            Used.SetActive(false);

            Reactivate();
        }

        void OnDestroy()
        {
            Destruct();
        }
    }
}
