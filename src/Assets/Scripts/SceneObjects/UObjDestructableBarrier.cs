using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Barrier the player knocks down. When its collapse (Active) ends, it kills and hides
    /// everyone under it, and the wreck (Used) blocks the path nodes beneath it.
    /// </summary>
    public class UObjDestructableBarrier : UObjectBase
    {
        private const int WEAPON_RADIUS = 40;

        private tk2dSpriteAnimator _activeAnim;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _activeAnim = Active.GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody);
            _weapon.Radius = WEAPON_RADIUS;
            // One collapse takes everyone in range.
            _weapon.SingleTarget = false;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("knock down the barrier");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            PlayUseActiveSound();
            _activeAnim.AnimationCompleted = (a, b) =>
            {
                _activeAnim.Stop();
                Active.SetActive(false);
                _weapon.MaskId.Add(NpcController.GetPlayerId());
                DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
                // Shows Used, locks the nodes inside its colliders and asks for a rescan.
                LockBlockedNodes();
            };
            _activeAnim.Play();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
