using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Loaded shotgun the player fires once. With a victim in reach it shoots (Active) at its
    /// InstAnchor and is then spent (Used).
    /// </summary>
    public class UObjShotgun : UObjectBase
    {
        private tk2dSpriteAnimator _fireAnim;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _fireAnim = Active.GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapon(Weapon.WeaponTypeE.TankFire);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("shot"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("fire");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            // Without a victim the shotgun is reset and the player says so.
            if (!IsAvailableVictim())
            {
                return;
            }

            DeleteTimers();
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_TANK_FIRE, AudioController.ChannelTypeE.Weapons);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_TANK_FIRE, Clip.transform.position, 100, 50, Clip);

            Normal.SetActive(false);
            Active.SetActive(true);
            _fireAnim.AnimationCompleted = (a, b) =>
            {
                _fireAnim.Stop();
                Active.SetActive(false);
                Used.SetActive(true);
            };
            _fireAnim.Play();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
