using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Pool edge the player climbs in or out by. Use sends the player to whichever of Point1 and
    /// Point2 is farther away, updating the water effect on the way; the edge is blocked for
    /// RELOAD_TIME after arrival. UObjectsController counts it as a passage by its type name.
    /// </summary>
    public class UObjSwimmingPoolEnterAi : UObjectBase
    {
        private const int RELOAD_TIME = 50;

        private bool _active = true;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            Normal.SetActive(true);
            HighLight.SetActive(false);
            SetInfinityAmmount();
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjDoorSign.ToString());
            StatusBarText = Lang.Transl("enter or exit the water");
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

            Vector3 pos1 = GOManager.GetChildByName(Clip, "Point1").transform.position;
            Vector3 pos2 = GOManager.GetChildByName(Clip, "Point2").transform.position;
            Vector3 playerPos = NpcController.GetPlayer().GetNpcCompsData().Clip.transform.position;

            // The farther point is the other side.
            Vector3 target = Vector2.Distance(playerPos, pos1) > Vector2.Distance(playerPos, pos2) ? pos1 : pos2;
            NpcController.GetPlayer().BaseAiComp.SqueezeToPoint(target, OnComplete, OnTrigger);

            GameController.Instance.PlayerCanControll = false;
            SpawnMarioEvent();
        }

        public void OnComplete()
        {
            _active = false;
            AddTimer(RELOAD_TIME, () => _active = true);
            if (!NpcController.GetPlayer().StatusData.IsArrested)
            {
                GameController.Instance.PlayerCanControll = true;
            }
        }

        public void OnTrigger()
        {
            NpcController.GetPlayer().UpdateSpecEffect();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
