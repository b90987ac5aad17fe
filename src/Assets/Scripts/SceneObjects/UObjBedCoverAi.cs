/*
 * Turns a bed cover bloody once a dead body is found within 25 units. Init registers SetBlooded on
 * OnDeadNearbyList and starts the dead-body search timer. SetBlooded deletes timers to end that
 * search, swaps Normal for Used and awards 37 trap points.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Level;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjBedCoverAi : UObjectBase
    {
        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            SetLocked(true);
            ActivationRadius = 25;
            OnDeadNearbyList.Add(SetBlooded);
            AddTimer(RefreshRateSearch, SearchAnyDeadInRange, false);
            Normal.SetActive(true);
            Used.SetActive(false);
            SearchMask = 2560;
        }

      
        #endregion

        #region Logic

        public void SetBlooded()
        {
            // Clearing timers here ends the dead-body search that led to this call.
            DeleteTimers();
            Normal.SetActive(false);
            Used.SetActive(true);
            GameController.Instance.AddScoreTraps(37, Lang.Transl("blood cover"));
        }



        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
