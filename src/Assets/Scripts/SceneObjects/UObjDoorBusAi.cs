using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Bus door the player walks through, in or out of the bus. Use opens it and sends the player to
    /// whichever of Point1 and Point2 is farther away; the door closes on arrival and is blocked for
    /// RELOAD_TIME.
    /// </summary>
    public class UObjDoorBusAi : UObjectBase
    {
        private const int RELOAD_TIME = 50;

        private GameObject _point1;
        private GameObject _point2;
        private bool _active = true;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            IsDoor = true;
            Normal.SetActive(true);
            HighLight.SetActive(false);
            SetInfinityAmmount();
            StatusBarText = Lang.Transl("go through the door");
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjDoorSign.ToString());
            _point1 = GOManager.GetChildByName(Clip, "Point1");
            _point2 = GOManager.GetChildByName(Clip, "Point2");
        }

        public override void Use()
        {
            if (!_active)
            {
                return;
            }

            base.Use();
            Reset();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);

            // The farther point is the other side of the door.
            Vector3 playerPos = NpcController.GetPlayer().GetNpcCompsData().Clip.transform.position;
            GameObject point = Vector2.Distance(playerPos, _point1.transform.position) > Vector2.Distance(playerPos, _point2.transform.position)
                ? _point1
                : _point2;
            NpcController.GetPlayer().BaseAiComp.SqueezeToPoint(point.transform.position, OnComplete);

            PlayUseActiveSound();
            SpawnMarioEvent();
        }

        /// <summary>
        /// Runs when the player arrives: the door closes and the reload starts.
        /// </summary>
        public void OnComplete()
        {
            Active.SetActive(false);
            Normal.SetActive(true);
            _active = false;
            AddTimer(RELOAD_TIME, () => _active = true);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
