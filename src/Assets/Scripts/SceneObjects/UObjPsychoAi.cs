/*
 * Trigger zone that switches the music when the player comes within 40 units. Init starts the
 * player search timer and registers two callbacks. Finding the player plays the psycho track on
 * the music channel, placed at the clip. Losing the player fades that track out and restarts the
 * level 1 music.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjPsychoAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            ActivationRadius = 40f;
            SearchMask = 6656;
            // The search has to be running for either callback list below to be called.
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            OnFoundPlayerList.Add(() =>
            {
                AudioController.Instance.PlayAudio(AudioController.Instance.M_PSYCHO, AudioController.ChannelTypeE.Music);
                AudioController.Instance.SetSoundProps(AudioController.Instance.M_PSYCHO, Clip.transform.position,
                    10f*10f, 50f);
            });
            OnNoPlayerList.Add(() =>
            {
                AudioController.Instance.FadeOutChannel(AudioController.Instance.M_PSYCHO);
                // Fading alone would leave silence; the level music is started again right away.
                GameController.Instance.PlayLevel1Music();
            });
            IsTrigger = true;
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
