/*
 * Queues score popups so they appear one at a time. Each AddPointsToLine call instantiates a
 * PlayerPoints from the shared NpcCompsFarm prefab, fills it, appends it to a list and calls Show.
 * Show starts only the head of the list and clears canShowNext. The popup's onShow callback, fired
 * halfway through its rise, calls ShowNext to release the next popup, and its onComplete destroys
 * it.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class PlayerPointsController : MonoBehaviour
    {
        private GameObject Clip;
        private int counter;
        private List<PlayerPoints> playerPointsList = new List<PlayerPoints>();
        /// <summary>
        /// Starts true so the first popup added is shown at once; after that only ShowNext sets it
        /// again.
        /// </summary>
        private bool canShowNext = true;

        public void Init(GameObject face)
        {
            // A new empty object serves as the anchor, and the given face is attached to it with
            // fixed z and y offsets.
            Clip = new GameObject();
            Clip.SetActive(true);
            face.SetParent(Clip);
            Clip.SetZ(-15, true);
            Clip.SetY(55, true);
        }

        public void AddPointsToLine(int score, string text, PlayerPoints.PointsTypeE pointsType = PlayerPoints.PointsTypeE.regular)
        {
            var pp = Instantiate(NpcCompsFarm.Instance.PlayerPoints) as PlayerPoints;
            pp.Init();
            if (pointsType.Equals(PlayerPoints.PointsTypeE.regular))
            {
                pp.SetRegularPointsToShow(score, text);
            }
            else if (pointsType.Equals(PlayerPoints.PointsTypeE.combo))
            {
                pp.SetComboPointsToShow(score, text);
            }
            pp.SetOnShow(() => { ShowNext(); });
            pp.SetOnComplete((playerpoints) => { DestroyShownPoints(playerpoints); });
            playerPointsList.Add(pp);
            Clip.SetParent(pp.gameObject);
            pp.transform.localScale = Vector3.one;
            Show();
        }

        public void ShowNext()
        {
            canShowNext = true;
            Show();
        }

        public void Show()
        {
            if (canShowNext && playerPointsList.Count > 0)
            {
                // A popup leaves the list as soon as it starts, so the list holds only popups not
                // yet shown, and Destruct reaches only those.
                canShowNext = false;
                playerPointsList[0].ShowPoints();
                playerPointsList.RemoveAt(0);
            }
        }

        public void DestroyShownPoints(PlayerPoints playerpoints)
        {
            if (playerpoints != null)
            {
                playerpoints.Destruct();
                if (playerpoints.gameObject != null)
                {
                    playerpoints.gameObject.Destroy();
                }
            }
        }

        public void Destruct()
        {
            foreach (var pp in playerPointsList)
            {
                if (pp != null)
                {
                    DestroyShownPoints(pp);
                }
            }
            // Popups already playing are not in the list; they dispose of themselves through their
            // onComplete.
            Clip.Destroy();
        }

    }
}
