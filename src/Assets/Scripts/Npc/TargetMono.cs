using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Workshop;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// A path node (prefab Targets/&lt;Path&gt;) that NPCs walk to. One NPC at a time holds it;
    /// a busy node is skipped by NPCs looking for a free one, a locked node belongs to a closed
    /// area, a masked node is blocked by an object. The fields mirror SpawnerTarget's.
    /// </summary>
    public class TargetMono : MonoBehaviour
    {
        public bool CanBecomeBusy = true;
        public bool IsBusy;
        public bool Locked;
        /// <summary>
        /// Set when the NPC holding the node has reached it.
        /// </summary>
        public bool Occupied;
        public Transform TeleportDestination;
        /// <summary>
        /// The tree an NPC runs when it takes this node (NpcBaseAi.LaunchCurrTargetBeh).
        /// </summary>
        public ExternalBehavior BehTree;

        private bool _isMasked;
        private bool _hasLocation;
        private AreaManager.Areas _location;
        private readonly WorkshopTarget _wsTarget = new WorkshopTarget();

        public NpcBase CurrentNpc { get; private set; }

        /// <summary>
        /// The area the node stands in; worked out from its position until it is set.
        /// </summary>
        public AreaManager.Areas Location
        {
            get
            {
                if (!_hasLocation)
                {
                    Location = AreaManager.GetObjectArea(transform.position);
                }
                return _location;
            }
            set
            {
                _location = value;
                _hasLocation = true;
            }
        }

        private WorkshopTarget WsTarget
        {
            get
            {
                if (!_wsTarget.IsInit())
                {
                    _wsTarget.Init(gameObject);
                }
                return _wsTarget;
            }
        }

        public bool IsMasked()
        {
            return _isMasked;
        }

        public void Masked(bool state)
        {
            _isMasked = state;
        }

        public void SetActive(bool state)
        {
            gameObject.SetActive(state);
        }

        public void SetNpc(NpcBase npc)
        {
            if (CurrentNpc != null && CurrentNpc != npc)
            {
                ReleaseNpc(CurrentNpc);
            }
            CurrentNpc = npc;
            Occupied = false;
            if (CanBecomeBusy)
            {
                IsBusy = true;
            }
        }

        /// <summary>
        /// Frees the node if this NPC holds it.
        /// </summary>
        public void ReleaseNpc(NpcBase npc)
        {
            if (npc == null || CurrentNpc != npc)
            {
                return;
            }
            CurrentNpc = null;
            IsBusy = false;
            Occupied = false;
        }

        /// <summary>
        /// Refreshes the editor's view of the node (label and locked state).
        /// </summary>
        public void UpdateSpawnerInfo()
        {
            WsTarget.UpdateToData(this);
        }

        public GameObject GetRendererObject()
        {
            return WsTarget.GetRendererObject();
        }

        public void SetColor(Color color)
        {
            WsTarget.SetColor(color);
        }

        public void Destruct()
        {
            if (CurrentNpc != null)
            {
                ReleaseNpc(CurrentNpc);
            }
            _wsTarget.Destruct();
            BehTree = null;
            TeleportDestination = null;
            Destroy(gameObject);
        }
    }
}
