/*
 * Fire trap for rooms. Use shows Active and the explosion timer sign. After STANDART_DELAY,
 * Activate shows InProgress, fires the room_fire trigger, loops the fire sound, pulses the
 * optional RedLight child, starts InflictDamage at an interval of 10 and schedules Disarm at 1900.
 * Disarm stops the sound and all timers. It swaps InProgress for Used only after the light has
 * faded out, or right away when there is no light. redLightAlpha is the state that Activate and
 * Disarm share.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjRoomFireAi : UObjectBase
    {
        private const int WEAPON_RADIUS = 60;
        private GameObject particlesEmitter;
        private GameObject InProgress;
        private Vector3 defaultPosition;
        private Alpha redLightAlpha;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.FireInRooms);
            _weapon.Radius = WEAPON_RADIUS;
            SearchMask = 6656;
            InProgress = GOManager.GetChildByName(Clip, "InProgress");
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = "set a fire";
        }

        public override void Use()
        {
            base.Use();
            Normal.SetActive(false);
            HighLight.SetActive(false);
            Active.SetActive(true);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            // Activation is delayed by STANDART_DELAY while the timer sign is shown.
            AddTimer(STANDART_DELAY, Activate, true);
        }

        private void Activate()
        {
            InProgress.SetActive(true);
            // Other listeners for room_fire are notified as soon as the fire starts.
            TriggerController.Instance.ProcessTriggerListener("room_fire");
            AudioController.Instance.PlayAudio(AudioController.Instance.S_FIRE, AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_FIRE, Clip.transform.position, 10f * 10f, 50f, null);
            
            HideForcedUObjTypeAnimation();
            var redLight = GOManager.GetChildByName(InProgress, "RedLight");
            if (redLight != null)
            {
                redLightAlpha = new Alpha(redLight);
                // The two callbacks drive each other: a finished fade-in starts a fade-out to 0.5,
                // and a finished fade-out starts a fade-in to 1. The light pulses this way until
                // Disarm replaces the callbacks.
                redLightAlpha.OnFadeIn = () =>
                {
                    redLightAlpha.FadeOut(0.5f, 10);
                };
                redLightAlpha.OnFadeOut = () =>
                {
                    redLightAlpha.FadeIn(1f, 10);
                };
                redLightAlpha.FadeIn(1f, 5, true);
            }
            AddTimer(10, InflictDamage);
            // With the interval of 10, about 190 damage ticks happen before Disarm at 1900.
            AddTimer(1900, Disarm, true);
        }

        private void InflictDamage()
        {
            // The weapon hits everything within 60 of the raycast point on each tick.
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void Disarm()
        {
            if (redLightAlpha != null)
            {
                // Clearing OnFadeIn breaks the pulse loop. The new OnFadeOut hides the fire only
                // after the last fade to 0 has finished.
                redLightAlpha.OnFadeIn = null;
                redLightAlpha.OnFadeOut = () =>
                {
                    InProgress.SetActive(false);
                    Used.SetActive(true);
                };
                redLightAlpha.FadeOut(0.0f, 10);
            }
            else
            {
                // Without a red light there is nothing to wait for, so the swap happens at once.
                InProgress.SetActive(false);
                Used.SetActive(true);
            }

            Normal.SetActive(false);
            Active.SetActive(false);
            AudioController.Instance.StopAudio(AudioController.Instance.S_FIRE);
            // This stops the repeating InflictDamage timer, so the fire does no more damage after
            // it is disarmed.
            DeleteTimers();
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
