/*
 * Declares an empty class in the Npc controllers namespace.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// Not derived from MonoBehaviour, so it can't be attached to GameObjects.
    /// </summary>
    public class SpawnerNpcEditor
    {


    }
}
