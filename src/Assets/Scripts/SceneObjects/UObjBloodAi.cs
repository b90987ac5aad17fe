/*
 * A blood puddle that fades in during Init and, after _disepearTimer, fades out and asks
 * UObjectsController to destruct it. It locks itself, searches with the player mask and uses a
 * refresh rate of 20. The static AddSuspiciousUseBlood raises suspicion in the suspicious NPCs
 * near the player, at most once per NPC for a given blood instance ID.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Level;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjBloodAi : UObjectBase
    {
        private int _id;
        /// <summary>
        /// Delay before Disepear starts the fade-out.
        /// </summary>
        int _disepearTimer = 2500;

        int _suspValueAdd = 10;

        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            RefreshRateSearch = 20;
            SetLocked(true);
            AddTimer(_disepearTimer, Disepear, false);
            SearchMask = Level.Mask.PlayerMask;
            _id = Clip.GetInstanceID();

            var alpha = new Alpha(Clip);
            alpha.SetAlpha(0);
            alpha.FadeIn(1, 20, true);
           
        }
        /// <summary>
        /// For example, if NPC A already lists ID 42 and NPC B does not, only B's suspicion changes
        /// by value and B records 42. Repeating the call with 42 then changes nothing.
        /// </summary>
        public static void AddSuspiciousUseBlood(int bloodId, int value)
        {
            var npcs = NpcController.GetSuspListNearPlayer();
            foreach (var npc in npcs)
            {
                if (!npc.StatusData.SpotedBloodInstancesList.Contains(bloodId))
                {
                    NpcController.ChangeSuspicionVal(npc, value);
                    npc.StatusData.SpotedBloodInstancesList.Add(bloodId);
                }
            }
        }

        void Disepear()
        {
            var alpha = new Alpha(Clip);
            // Destruction is tied to the fade-out callback, so the object stays in place until the
            // fade finishes.
            alpha.OnFadeOut = () => UObjectsController.DestructUObject(this);
            alpha.FadeOut(0, 30);
        }

        #endregion
        #region Methods

        public override void Use()
        {
            base.Use();
        }

      

        public void LaunchSearchVictimProcess()
        {
            DeleteTimers();
        }

    

        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
