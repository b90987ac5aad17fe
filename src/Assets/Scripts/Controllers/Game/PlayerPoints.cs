/*
 * Shows a floating score popup. Init hides the object and both text meshes. One of the
 * SetXPointsToShow methods fills and reveals a text and records the points type, then ShowPoints
 * tweens the object upward while it fades in. When that tween ends, MoveUpAndHide fires onShow,
 * rises again and fades out. The end of the fade deactivates the object and hands it to
 * onComplete. The points type picks the rise distance and the two durations through three helpers,
 * so it must be set before ShowPoints.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class PlayerPoints : MonoBehaviour
    {
        public enum PointsTypeE
        {
            regular,
            combo
        }

        private GameObject _clip;

        private tk2dTextMesh _message;
        private tk2dTextMesh _comboMessage;

        private Action onShow;
        private Action<PlayerPoints> onComplete;

        private TaskExecutor _taskExecutor = new TaskExecutor();
        /// <summary>
        /// Each timer added through AddTimer is ticked once per FixedUpdate.
        /// </summary>
        private List<TimerCustom> _timerList = new List<TimerCustom>();

        /// <summary>
        /// This defaults to regular, the enum's first member, if neither setter was called.
        /// </summary>
        private PointsTypeE pointsType;


        public void Init()
        {
            _clip = gameObject;
            _clip.SetActive(false);
            _message = _clip.GetChildByName("Message").GetComponent<tk2dTextMesh>();
            _comboMessage = _clip.GetChildByName("ComboMessage").GetComponent<tk2dTextMesh>();
            _message.gameObject.SetActive(false);
            _comboMessage.gameObject.SetActive(false);
        }


        public void SetRegularPointsToShow(int score, String text)
        {
            // For a regular popup the score line comes first, so score 50 with text "kill" becomes
            // "+50 \nKILL" after upper-casing; a combo popup puts the text above the score.
            String message = "+" + score + " \n" + text;

            SetPointsText(message);
            pointsType = PointsTypeE.regular;
            _message.gameObject.SetActive(true);
        }

        public void SetComboPointsToShow(int score, String text)
        {
            String message = text + "\n+" + score;

            SetComboText(message);
            pointsType = PointsTypeE.combo;
            _comboMessage.gameObject.SetActive(true);
        }

        public void ShowPoints()
        {
            MoveUpAndShow();
        }

        public void MoveUpAndShow()
        {
            var m = _clip.transform;

            // The first rise covers getYMod units over getTwinTimerMod: 15 units in 0.5 for
            // regular and 40 units in 1 for combo. Its completion chains into MoveUpAndHide.
            HOTween.To(m, getTwinTimerMod(),
                new TweenParms()
                    .Prop("position", new Vector3(m.position.x, m.position.y + getYMod(), m.position.z))
                    .Ease(EaseType.Linear)
                    .OnComplete(MoveUpAndHide));
            Show();
        }

        public void MoveUpAndHide()
        {
            // onShow fires at the midpoint of the animation; the controller uses it to release the
            // next queued popup.
            if (onShow != null)
            {
                onShow();
            }
            var m = _clip.transform;
            // The second rise starts from where the first one ended, so a regular popup ends 30
            // units above its starting point.
            HOTween.To(m, getTwinTimerMod(),
                new TweenParms()
                    .Prop("position", new Vector3(m.position.x, m.position.y + getYMod(), m.position.z))
                    .Ease(EaseType.Linear));
            Hide();
        }

        public void Show()
        {
            // A fresh Alpha helper fades the clip from 0 toward 1 over getTimerMod and destroys
            // itself when done.
            var alpha = new Alpha(_clip);
            alpha.SetAlpha(0);
            _clip.SetActive(true);
            alpha.OnFadeOut = () => { alpha.Destruct(); };
            alpha.FadeOut(1, getTimerMod(), 0);
        }

        public void Hide()
        {
            var alpha = new Alpha(_clip);
            alpha.SetAlpha(1);
            // When the fade to 0 ends, the clip is deactivated and the popup is handed to
            // onComplete for disposal; the null check covers a clip that has already been
            // destroyed.
            alpha.OnFadeOut = () =>
            {
                alpha.Destruct();
                if (_clip != null)
                {
                    _clip.SetActive(false);
                }
                if (onComplete != null)
                {
                    onComplete(this);
                }
            };
            alpha.FadeOut(0, getTimerMod(), 0);
        }

        public void Destruct()
        {
            _message = null;
            if (_clip != null)
                _clip.Destroy();
        }

        private void SetPointsText(string text)
        {
            _message.text = text.ToUpper();
            _message.Commit();
        }

        private void SetComboText(string text)
        {
            _comboMessage.text = text.ToUpper();
            _comboMessage.Commit();
        }

        private void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
        {
            var cur = new TimerCustom();
            // The callback is wrapped so a null onComplete is simply skipped when the timer fires.
            cur.InitTimer(cnt, () =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            }, nullAfterComplete);
            _timerList.Add(cur);
        }

        public void FixedUpdate()
        {
            for (int i = 0; i < _timerList.Count; i++)
            {
                _timerList[i].ProcessTimer();
            }
        }

        public void SetOnShow(Action action)
        {
            onShow = action;
        }

        public void SetOnComplete(Action<PlayerPoints> action)
        {
            onComplete = action;
        }

        private float getYMod()
        {
            switch (pointsType)
            {
                case PointsTypeE.regular:
                    return 15f;
                case PointsTypeE.combo:
                    return 40f;
                default: return 15f;
            }
        }

        private int getTimerMod()
        {
            switch (pointsType)
            {
                case PointsTypeE.regular:
                    return 15;
                case PointsTypeE.combo:
                    return 30;
                default: return 15;
            }
        }

        private float getTwinTimerMod()
        {
            switch (pointsType)
            {
                case PointsTypeE.regular:
                    return 0.5f;
                case PointsTypeE.combo:
                    return 1f;
                default: return 0.5f;
            }
        }
    }
}
