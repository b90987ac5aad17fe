/*
 * Poison injector that triggers itself: Init schedules Use with a timer of 10. Each Use applies
 * the Poisoned effect through AddEffectToNpcList, passing 20 and 1 and the CanBePoisioned status
 * filter. Init also sets up a knife weapon and the kill score text, and InflictDamage is empty.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjPoisonInjectionAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.Knife);
            SetScoreOnKill(23, Lang.Transl("poisoned"));
            StatusBarText = Lang.Transl("use");
            AddTimer(10, Use, true);
        }

        public override void Use()
        {
            base.Use();
            // Only NPCs matching the CanBePoisioned status are passed to the effect.
            AddEffectToNpcList(StatusEffectData.EffectTidE.Poisoned, 20, 1, NpcStatusDataController.StatusE.CanBePoisioned);
        }

        public void InflictDamage()
        {
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
