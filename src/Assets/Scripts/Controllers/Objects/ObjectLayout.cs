using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Objects
{
    /// <summary>
    /// Sits on a spawner and lays the objects it spawns on the level's depth scale by the
    /// spawner's own height, so an object in the static container still sorts against the
    /// characters by where its spawner stands.
    /// </summary>
    public class ObjectLayout : MonoBehaviour
    {
        public void FixZIndex(GameObject clip)
        {
            if (clip == null)
            {
                return;
            }
            GOManager.SetZ(clip, GOManager.FixZIndex(transform), false);
        }
    }
}
