using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Closed door that cannot be used: it shows the locked sign and, once placed, locks the path
    /// nodes under the colliders of its closed state (Used).
    /// </summary>
    public class UObjDoorWithColiderLockedAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            IsDoor = true;
            Normal.SetActive(false);
            Used.SetActive(true);
            SetLocked(true);
            // The clip is positioned only after Init returns, so the nodes are locked one step
            // later.
            AddTimer(1, LockBlockedNodes);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
