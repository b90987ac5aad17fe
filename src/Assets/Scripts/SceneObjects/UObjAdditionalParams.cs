/*
 * Inspector-set values read by scene objects; AnimTimePlayRandomRange holds the minimum (x) and
 * maximum (y) delay for random animation playback.
 */
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjAdditionalParams : MonoBehaviour
    {
       
        public int weaponRadius;
        public string statusBarText = string.Empty;
        public string weaponSound = string.Empty;
        public string useActiveSound = string.Empty;
        public Vector2 AnimTimePlayRandomRange = new Vector2(0, 0);
       
    }
}
