/*
 * Environment object that loads the Objects/Roadline resource into a field and calls
 * SetLocked(true) on Init. OnDestroy hands cleanup to Destruct.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjPartyBusEnvironment : UObjectBase
    {
        private GameObject roadline1;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            roadline1 = GOManager.LoadFromResources("Objects/Roadline");
            SetLocked(true);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
