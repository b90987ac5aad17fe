/*
 * Holds a level number and a flyer object, together with the flyer's "Enabled" and "Disabled"
 * children, which are looked up once when built.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;

namespace App.View.Interface
{
    public class FlyerOnBoard
    {

        public int levelNumber;
        public GameObject flyer;
        public GameObject enabled;
        public GameObject disabled;
        
        /// <summary>
        /// The child lookups run here, so both fields belong to the flyer passed in at
        /// construction.
        /// </summary>
        public FlyerOnBoard(int num, GameObject go) {
            this.levelNumber = num;
            this.flyer = go;
            this.enabled = GameObjectManager.GOManager.GetChildByName(flyer, "Enabled");
            this.disabled = GameObjectManager.GOManager.GetChildByName(flyer, "Disabled");
        }

    }
}
