/*
 * Moves the player along the pipe to whichever of its two end points lies farther away, carrying
 * them across the water. Init shows the normal sprite and starts a repeating player search. Use
 * takes control away from the player and starts the squeeze, whose callbacks run OnTrigger along
 * the way and OnComplete at the end. OnComplete starts a cooldown through the active flag and
 * hands control back unless the player has been arrested in the meantime.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjSwimmingPoolPipeEnterAi : UObjectBase
    {
        private const int RELOAD_TIME = 50;
        /// <summary>
        /// Cleared by OnComplete and set again RELOAD_TIME later; while it is false, Use returns at
        /// once.
        /// </summary>
        private bool active = true;

        public UObjSwimmingPoolPipeEnterAi()
        {
        }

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
            if (!active)
            {
                return;
            }

            base.Use();
            Reset();

            Normal.SetActive(true);
            HighLight.SetActive(false);

            GameObject p1 = GOManager.GetChildByName(Clip, "Point1");
            Vector3    pos1 = p1.transform.position;

            GameObject p2 = GOManager.GetChildByName(Clip, "Point2");
            Vector3    pos2 = p2.transform.position;

            float distancetoPoint1 = Vector2.Distance(NpcController.GetPlayer().GetNpcCompsData().Clip.transform.position, pos1);
            float distancetoPoint2 = Vector2.Distance(NpcController.GetPlayer().GetNpcCompsData().Clip.transform.position, pos2);

            // The farther end is picked, so a player at the Point1 end is sent to Point2: with
            // distances of 10 to Point1 and 90 to Point2 the else branch runs. Equal distances
            // also go to Point2.
            if (distancetoPoint1 > distancetoPoint2)
            {
                NpcController.GetPlayer().BaseAiComp.SqueezeToPoint(pos1, OnComplete, OnTrigger);
            }
            else
            {
                NpcController.GetPlayer().BaseAiComp.SqueezeToPoint(pos2, OnComplete, OnTrigger);
            }

            // Control stays off until OnComplete runs at the end of the squeeze.
            GameController.Instance.PlayerCanControll = false;
            SpawnMarioEvent();
        }

        public void OnComplete()
        {
            // The cooldown starts when the move ends, not when Use is called.
            active = false;
            AddTimer(RELOAD_TIME, () =>
            {
                active = true;
            }, true);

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
