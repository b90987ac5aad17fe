/*
 * Rope that is cut to drop a victim. Init sets up an accident-style weapon with a scream sound and
 * starts the player search. Use shows Active, plays the knife-on-rope sound at the clip and calls
 * InflictDamage at once. InflictDamage leaves only Used shown, deletes timers, fires the weapon at
 * the raycast point and, if nobody was hit, resets and has the player ask for a victim.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjRoofBreakRopeAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            // This weapon type marks the death as an accident that is reported and covered,
            // matching the vehicle kills.
            _weapon = new Weapon(Weapon.WeaponTypeE.InflictDamageAccidentReportedCovered);
            _weapon.SoundString = AudioController.Instance.S_MAN_SCREAM_11;
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            SearchMask = 6656;
            SetScoreOnKill(23,
                Lang.Transl("free fall"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("cut the rope");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_KNIFE_ROPE, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_KNIFE_ROPE, Clip.transform.position, 10f * 10f, 50f, Clip);
            InflictDamage();
        }

        public void InflictDamage()
        {
            Used.SetActive(true);
            Normal.SetActive(false);
            Active.SetActive(false);
            // Deleting timers stops the player search started in Init before the weapon fires.
            DeleteTimers();
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            // A null LastVictim after the damage call means the cut hit nobody.
            if ((_weapon.LastVictim) == null)
            {
                Reset();
                NpcController.GetPlayer().GetDialogController()
                    .ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"));
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
