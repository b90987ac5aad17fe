using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Starts the roof konga: Use raises the "run_roof_konga" trigger (value = Tag) for the level's
    /// listeners and leaves the object Used.
    /// </summary>
    public class UObjRunRoofKongaAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("start the konga");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Used.SetActive(true);
            PlayUseActiveSound();
            TriggerController.Instance.ProcessTriggerListener("run_roof_konga", Tag);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
