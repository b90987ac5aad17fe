/*
 * Roof edge trap that throws a victim off the roof. Use hides the highlight, masks the player from
 * the weapon, runs InflictDamage and then schedules Reload after RELOAD_TIME (200). InflictDamage
 * shows Used and asks the base class for a victim between the player and the trap. With no victim
 * it resets at once. Otherwise, after 20, LaunchAnimation hides the victim's body while that
 * victim's falling scream plays at the clip.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjRoofBreachAi : UObjectBase
    {
        public const int RELOAD_TIME = 200;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody);
            _weapon.Radius = 25;
            SearchMask = 6656;
            StatusBarText = Lang.Transl("throw person from the roof");
            SetScoreOnKill(23,
                Lang.Transl("person is falling"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            InflictDamage();
            // Reload is scheduled even after a miss, because InflictDamage returns before this
            // line is reached.
            AddTimer(RELOAD_TIME, Reload, true);
        }

        public void InflictDamage()
        {
            Used.SetActive(true);
            Normal.SetActive(false);
            // The result is used as a bool: false means no victim. The same base call also deals
            // the damage.
            var victim = CheckVictimBetweenPlayerAndTrapAndInflictDamage();
            Debug.Log("victim=" + victim);
            if (!victim)
            {
                Reset();
                return;
            }

            AddTimer(20, LaunchAnimation, true);
            // LastVictim is checked separately, because the scream comes from the victim object
            // itself.
            if (_weapon.LastVictim != null)
            {
                AudioController.Instance.PlayAudio(_weapon.LastVictim.GetFallingVictimScream(),
                    AudioController.ChannelTypeE.Effects);
                AudioController.Instance.SetSoundProps(_weapon.LastVictim.GetFallingVictimScream(), Clip.transform.position,
                    10f * 10f, 50f);
            }
        }

        private void Reload()
        {
            Normal.SetActive(true);
            Used.SetActive(false);
            Reset();

        }

        private void OnDestroy()
        {
            Destruct();
        }

        private void LaunchAnimation()
        {
            // The guard matters because this runs 20 later and LastVictim may be null by then.
            if (_weapon.LastVictim != null)
            {
                _weapon.LastVictim.BaseAiComp.HideBody();
            }
        }
    }
}
