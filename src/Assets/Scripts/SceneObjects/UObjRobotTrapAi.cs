/*
 * Electrified robot that, once used, shocks whatever is around it and then drives away. Use shows
 * Active, starts InflictDamage at an interval of 5, loops the electricity sound at the clip, and
 * schedules Driving after DELAY_DRIVING (100). Driving moves the transform 500 down on local y
 * over 5 seconds with a cubic ease-in. Damage keeps landing along the whole route, because the
 * damage timer lives until the tween completes and DeleteTimers runs.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjRobotTrapAi : UObjectBase
    {
        private const int WEAPON_RADIUS = 15;
        private const int DELAY_DRIVING = 100;
        private const int REFRESH_DAMAGE = 5;

        private tk2dSpriteAnimator _animActive;
        private ZennerelEmitter _lightsEmmiter;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _animActive =
                GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapon(Weapon.WeaponTypeE.InflictDamage);
            _weapon.Radius = WEAPON_RADIUS;
            ActivationRadius = 15f;
            // No kill text is given; only the score value is set.
            SetScoreOnKill(23, string.Empty);
            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("use");
        }

        public override void Use()
        {
            base.Use();
            Active.SetActive(true);
            Normal.SetActive(false);
            AddTimer(DELAY_DRIVING, Driving, true);
            // The literal 5 matches REFRESH_DAMAGE, so damage is applied every 5 from the moment
            // of use.
            AddTimer(5, InflictDamage);
            // The sound is looped, so it keeps playing until the tween's completion stops it.
            AudioController.Instance.PlayAudio(AudioController.Instance.S_ELECTRICITY, AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_ELECTRICITY, Clip.transform.position,
                10f * 10f, 50f, Clip);
        }

        private void Driving()
        {
            HOTween.To(transform, 5,
                new TweenParms()
                    .Prop("localPosition", new Vector3(0, -500, 0), true)
                    .Ease(EaseType.EaseInCubic)
                    .OnComplete(() =>
                    {
                        AudioController.Instance.StopAudio(AudioController.Instance.S_ELECTRICITY);
                        // This removes the repeating damage timer, which ends the shocking once
                        // the drive is over.
                        DeleteTimers();
                        Active.SetActive(false);
                    })
                    .OnUpdate(() =>
                    {
                        // The clip's z is recomputed from the moving transform on each tween
                        // update, as the position changes.
                        GOManager.SetZ(Clip, GOManager.FixZIndex(gameObject.transform));
                    }));
        }

        public void InflictDamage()
        {
            // The player is masked on every tick, so the recurring damage never hits the player.
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }
        private void OnDestroy()
        {
            Destruct();
        }
    }
}
