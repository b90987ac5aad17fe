using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Summoning circle the player activates. The free people within SUMMON_RADIUS fall under its
    /// spell and start the undead behaviour.
    /// </summary>
    public class UObjSummonerAi : UObjectBase
    {
        private const int SUMMON_RADIUS = 100;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("summon");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            PlayUseActiveSound();
            LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.UndeadBeh, SUMMON_RADIUS);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
