/*
 * Lets the player make a phone call. Use hides the highlight, raises the "use_phone" trigger
 * through TriggerController for whatever listens to it, and plays the phone sound positioned at
 * the prop.
 */
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTelephoneAi : UObjectBase
    {
        private tk2dSpriteAnimator _gasAnimComp;

        public UObjTelephoneAi() { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            StatusBarText = Lang.Transl("make a call");
        }

        public override void Use()
        {
            base.Use();

            HighLight.SetActive(false);
            // The trigger is named by a plain string, so it must match the listener's name
            // exactly.
            TriggerController.Instance.ProcessTriggerListener("use_phone");

            // play sound
            AudioController.Instance.PlayAudio(AudioController.Instance.S_PHONE, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_PHONE, Clip.transform.position, 100, 50, Clip);
        }

        private void OnDestroy()
        {
            _gasAnimComp = null;
            Destruct();
        }
    }
}
