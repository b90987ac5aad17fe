using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Open door the player shuts. Use shows the closed door (Used) and locks the path nodes under
    /// its colliders, so NPCs route around it from then on.
    /// </summary>
    public class UObjDoorWithColiderAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            IsDoor = true;
            Normal.SetActive(true);
            StatusBarText = Lang.Transl("close the door");
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjDoorSign.ToString());
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            PlayUseActiveSound();
            // Shows Used and masks the nodes inside its box colliders.
            LockBlockedNodes();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
