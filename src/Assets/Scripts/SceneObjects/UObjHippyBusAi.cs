using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Hippy bus the player tampers with: Use raises the "hippy_bus" trigger (value = Tag) for the
    /// level's listeners and leaves the bus Used.
    /// </summary>
    public class UObjHippyBusAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("use");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Used.SetActive(true);
            PlayUseActiveSound();
            TriggerController.Instance.ProcessTriggerListener("hippy_bus", Tag);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
