/*
 * Loads the gui bundle's GestureBlock prefab as a visual component with no behaviour of its own.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace App.View.Interface
{
    public class GestureBlock : VisualComponent
    {
        public GestureBlock()
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("gui", "GestureBlock");
        }
    }
}
