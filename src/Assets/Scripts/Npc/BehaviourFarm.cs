using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// The shared behaviour tree assets, loaded once from Resources/Behaviours.
    /// </summary>
    public class BehaviourFarm
    {
        private const string BEHAVIOURS_PATH = "Behaviours/";

        private static readonly Dictionary<BehaviourController.TreeBehE, ExternalBehavior> _behaviours =
            new Dictionary<BehaviourController.TreeBehE, ExternalBehavior>();

        public static void Init()
        {
            foreach (BehaviourController.TreeBehE tree in Enum.GetValues(typeof(BehaviourController.TreeBehE)))
            {
                ExternalBehavior behaviour;
                if (_behaviours.TryGetValue(tree, out behaviour) && behaviour != null)
                {
                    continue;
                }

                behaviour = Resources.Load<ExternalBehavior>(BEHAVIOURS_PATH + tree);
                if (behaviour == null)
                {
                    Debug.LogError("No behaviour tree " + BEHAVIOURS_PATH + tree);
                }
                _behaviours[tree] = behaviour;
            }
        }

        /// <summary>
        /// The cached tree, or null when it is missing.
        /// </summary>
        public static ExternalBehavior GetBehaviour(BehaviourController.TreeBehE tree)
        {
            if (_behaviours.Count == 0)
            {
                Init();
            }
            ExternalBehavior behaviour;
            _behaviours.TryGetValue(tree, out behaviour);
            return behaviour;
        }
    }
}
