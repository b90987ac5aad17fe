/*
 * Lets the player break down a motorcycle, which plays the engine sound at the bike and sends
 * every NPC whose name contains "Biker" running toward the bike ranch. Nothing is damaged; the
 * only effects are the visual swap, the sound and the new behaviour given to the bikers.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using UnityEngine;
using Assets.Scripts.Npc;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.SceneObjects
{
    public class UObjMotorcycleAi : UObjectBase
    {
        public UObjMotorcycleAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());

            StatusBarText = Lang.Transl("break down");
        }

        public override void Use()
        {
            base.Use();

            HighLight.SetActive(false);

            Normal.SetActive(false);
            Used.SetActive(true);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_MOTORCYCLE, AudioController.ChannelTypeE.Effects);
            // The sound settings are tied to the clip's position and passed the Clip object as
            // well, so the sound comes from the bike.
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_MOTORCYCLE, Clip.transform.position, 100f, 50f, Clip);
            
            // NPCs are matched by a part of their name, so any NPC with "Biker" anywhere in its
            // name is included.
            List<NpcBase> bikersList = NpcController.GetNpcListByNamePart("Biker");

            // The behaviour launch is skipped when no bikers exist in the scene.
            if (bikersList.Count > 0)
            {
                this.LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.BikersRunToBikeRanch, 0, bikersList, 0);
            }
        }
        
        void OnDestroy()
        {
            Destruct();
        }
    }
}
