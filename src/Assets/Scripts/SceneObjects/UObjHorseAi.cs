using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Horse the player makes angry. With a victim in reach it plays its Active kick and, when the
    /// kick ends, kills everyone around its InstAnchor.
    /// </summary>
    public class UObjHorseAi : UObjectBase
    {
        private tk2dSpriteAnimator _activeAnim;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _activeAnim = Active.GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapon(Weapon.WeaponTypeE.KillingHorse);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("horse kick"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("make horse angry");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            // Without a victim the horse is reset and stays calm.
            if (!IsAvailableVictim())
            {
                return;
            }

            Normal.SetActive(false);
            Active.SetActive(true);
            PlayUseActiveSound();
            _activeAnim.AnimationCompleted = (a, b) =>
            {
                _activeAnim.Stop();
                Active.SetActive(false);
                Used.SetActive(true);
                InflictDamage();
            };
            _activeAnim.Play();
        }

        private void InflictDamage()
        {
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
