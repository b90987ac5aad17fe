using Assets.Scripts.Controllers.Game;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Controllers.TargetTween
{
    /// <summary>
    /// The tweens that move the level's target nodes (Astar/RoomNodesParent). The level is left
    /// with ResetTargetTweenController, which stops them before the nodes go.
    /// </summary>
    public class TargetTweenController
    {
        private static readonly TargetTweenController _instance = new TargetTweenController();
        public static TargetTweenController Instance { get { return _instance; } }

        public void ResetTargetTweenController()
        {
            GameObject nodes = GameController.Instance.RoomNodesContainer;
            if (nodes == null)
                return;

            foreach (Transform node in nodes.transform)
                HOTween.Kill(node);
        }
    }
}
