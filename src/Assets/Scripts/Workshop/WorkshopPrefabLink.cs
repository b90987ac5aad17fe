/*
 * Unity component holding a prefab reference in a public, inspector-set field, which GetLink
 * returns.
 */
using UnityEngine;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Workshop
{
    public class WorkshopPrefabLink : MonoBehaviour
    {
        public GameObject PrefabLink;

        public WorkshopPrefabLink()
        {

        }

        public GameObject GetLink()
        {
            return PrefabLink;
        }
    }
}
