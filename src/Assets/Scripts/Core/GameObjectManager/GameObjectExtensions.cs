using UnityEngine;

namespace Assets.Scripts.Core.GameObjectManager
{
    /// <summary>
    /// Extension forms of the GOManager helpers; each forwards to the GOManager static of the same
    /// name with the receiver as first argument (for SetParent the receiver is the parent).
    /// </summary>
    public static class GameObjectExtensions
    {
        public static GameObject GetChildByName(this GameObject parent, string name)
        {
            return GOManager.GetChildByName(parent, name);
        }

        public static void SetParent(this GameObject parent, GameObject child, bool changePosition = true)
        {
            GOManager.SetParent(parent, child, changePosition);
        }

        public static void SetX(this GameObject container, float position, bool isLocal = true)
        {
            GOManager.SetX(container, position, isLocal);
        }

        public static void SetY(this GameObject container, float position, bool isLocal = true)
        {
            GOManager.SetY(container, position, isLocal);
        }

        public static void SetZ(this GameObject container, float position, bool isLocal = true)
        {
            GOManager.SetZ(container, position, isLocal);
        }

        public static void SetAlpha(this GameObject parent, double alpha)
        {
            GOManager.SetAlpha(parent, alpha);
        }

        public static GameObject Instantiate(this GameObject prefab)
        {
            return GOManager.Instantiate(prefab);
        }

        public static void Destroy(this GameObject obj)
        {
            GOManager.Destroy(obj);
        }

        public static float FixZIndex(this Transform obj)
        {
            return GOManager.FixZIndex(obj);
        }

        public static GameObject LoadFromResources(this string path, GameObject parent = null)
        {
            return GOManager.LoadFromResources(path, parent);
        }
    }
}
