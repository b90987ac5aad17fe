/*
 * A static animated scene object that initialises through the base class, locks itself with
 * SetLocked, and hands cleanup to Destruct when destroyed.
 */
using Assets.Scripts.Controllers.UObjects;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjAnimatedObject : UObjectBase
    {
       
        #region Initialization
        public override void Init(GameObject clip)
        {
            base.Init(clip);
           
            SetLocked(true);
        }

        #endregion

        #region Destructors & Disposers

        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
