/*
 * Lets the player saw down a tree that falls on NPCs. Use masks the player, runs TreeKilling and
 * plays the saw sound at the tree. TreeKilling destroys the highlight, deletes the timers, swaps
 * to the fallen sprite and deals TreeFall damage at TriggerPivot.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Audio;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTreeAi : UObjectBase
    {
        public UObjTreeAi()
        {
        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.TreeFall, Vector2.zero);
            Normal.SetActive(true);
            HighLight.SetActive(false);
            Used.SetActive(false);
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            SetScoreOnKill(23, Lang.Transl("falling tree"));

            StatusBarText = Lang.Transl("cut down a tree");
            HideNormalInHighlight = true;
        }

        public override void Use()
        {
            base.Use();
            // The player's id goes into the weapon's mask before the fall is dealt.
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            TreeKilling();

            // play sound
            AudioController.Instance.PlayAudio(AudioController.Instance.S_USE_SAW, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_USE_SAW, Clip.transform.position, 150, 50, null);
        }

        public void TreeKilling()
        {
            // The HighLight object is destroyed rather than hidden, and the timers, including the
            // player search, are deleted. As a result the tree cannot be highlighted or offered
            // again.
            GOManager.Destroy(HighLight);
            DeleteTimers();
            Normal.SetActive(false);
            Used.SetActive(true);

            // Damage is centred on TriggerPivot, not on GetRaycastPosition as in the other props.
            DamageController.PlayDamageInPosition(TriggerPivot.transform.position, _weapon);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
