/*
 * Turns a scene object into a newspaper that the player can read as often as they like. Each use
 * toggles a news tip panel in GameController. The tip is chosen once in Init, so every read of
 * this paper shows the same tip. Using the paper adds no suspicion. An OnNoPlayerList callback
 * closes the panel and resets the visuals once the player is no longer in range, so it never stays
 * open after they walk away. _isShowed tracks whether this paper opened the panel.
 */
using Assets.Scripts.Controllers.Game;
using static Assets.Scripts.Controllers.Game.NewspaperMessage;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets.Scripts.SceneObjects
{
    public class UObjNewsPaperAi : UObjectBase
    {
        private GameObject _NewsPrefab;
        private bool _isShowed;
        private NewsTipE _currtip;

        public UObjNewsPaperAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            SuspicionsValueAdd = 0;

            Normal.SetActive(true);
            HighLight.SetActive(false);

            // Infinite uses keep the paper readable after the first Use.
            SetInfinityAmmount();

            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);

            // The hide runs only if this paper opened the panel, so a panel opened by another
            // paper is left alone.
            OnNoPlayerList.Add(() =>
            {
                if (_isShowed)
                {
                    GameController.Instance.HideNewsPaperTip();
                    _isShowed = false;
                    Normal.SetActive(true);
                    HighLight.SetActive(false);
                }
            });
            
            StatusBarText = Lang.Transl("READ PAPER");

            _currtip = GetTipByLevel();   
        }

        public override void Use()
        {
            base.Use();

            // Use flips _isShowed, so uses alternate between opening and closing the panel.
            _isShowed = !_isShowed;

            if (_isShowed)
            {
                // The tip is set just before the panel is shown, so the panel shows this paper's
                // tip even if another paper set a different one.
                GameController.Instance.SetNewsPaperTip(_currtip);
                GameController.Instance.ShowNewsPaperTip();
            }
            else
            {
                GameController.Instance.HideNewsPaperTip();
            }
        }

        private NewsTipE GetTipByLevel()
        {
            // The starting value is always replaced by the random pick below.
            NewsTipE ret = NewsTipE.news_agents;
            List<NewsTipE> list = new List<NewsTipE>();

            foreach (NewsTipE type in Enum.GetValues(typeof(NewsTipE)))
            {
                list.Add(type);   
            }

            // The integer Random.Range excludes its upper bound, so the index covers every
            // position in the list and each enum value is equally likely. For example, with 4
            // values it returns 0 to 3.
            ret = list[UnityEngine.Random.Range(0, list.Count)];

            return ret;
        }

        void OnDestroy()
        {
            Destruct();
        }
    }
}
