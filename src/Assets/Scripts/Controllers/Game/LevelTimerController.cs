/*
 * Shows a countdown as two-digit minutes and seconds, each with a shadow copy, and calls back when
 * time runs out. Start registers the single static instance, fills in the localized title, caches
 * the text meshes and deactivates the object. The static SetLevelTimer overloads store the
 * callback and the seconds remaining, then reactivate the object. Update subtracts frame time,
 * redraws, and fires the callback once when the whole seconds left reach 0. SetLevelTimer goes
 * through _instance, so Start must have run first.
 */
using System;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class LevelTimerController : MonoBehaviour
    {
        /// <summary>
        /// Set in Start; if several instances start, the last one wins.
        /// </summary>
        private static LevelTimerController _instance;
        private GameObject _timer;

        private tk2dTextMesh _minText;
        private tk2dTextMesh _minShadow;
        private tk2dTextMesh _separatorText;
        private tk2dTextMesh _separatorShadow;
        private tk2dTextMesh _secText;
        private tk2dTextMesh _secShadow;

        private GameObject _title;
        private tk2dTextMesh _titleText;
        private tk2dTextMesh _titleShadow;

        private Action _onComplete;

        private void Start()
        {
            _instance = this;

            _title = gameObject.GetChildByName("Title");
            _titleText = _title.GetChildByName("TitleText").GetComponent<tk2dTextMesh>();
            _titleShadow = _title.GetChildByName("TitleShadow").GetComponent<tk2dTextMesh>();
            // The title is the translated "time" key, upper-cased, with a colon appended; the
            // shadow mesh copies it.
            _titleText.text = Lang.Transl("time").ToUpper() + ':';
            _titleShadow.text = _titleText.text;

            _timer = gameObject.GetChildByName("Timer");
            _minText = _timer.GetChildByName("MinText").GetComponent<tk2dTextMesh>();
            _minShadow = _timer.GetChildByName("MinShadow").GetComponent<tk2dTextMesh>();
            _separatorText = _timer.GetChildByName("SeparatorText").GetComponent<tk2dTextMesh>();
            _separatorShadow = _timer.GetChildByName("SeparatorShadow").GetComponent<tk2dTextMesh>();
            _secText = _timer.GetChildByName("SecText").GetComponent<tk2dTextMesh>();
            _secShadow = _timer.GetChildByName("SecShadow").GetComponent<tk2dTextMesh>();

            // The timer stays hidden until a SetLevelTimer call reactivates it.
            gameObject.SetActive(false);
        }

        public static LevelTimerController Instance
        {
            get { return _instance; }
        }

        private void SetMinutes(int min)
        {
            _minText.text = min.ToString("00");
            _minShadow.text = min.ToString("00");
        }

        private void SetSeconds(int sec)
        {
            _secText.text = sec.ToString("00");
            _secShadow.text = sec.ToString("00");
        }

        private void ShowSeparator(bool show)
        {
            _separatorText.gameObject.SetActive(show);
            _separatorShadow.gameObject.SetActive(show);
        }

        private void ChangeStateSeparator()
        {
            _separatorText.gameObject.SetActive(!_separatorText.gameObject.active);
            _separatorShadow.gameObject.SetActive(!_separatorShadow.gameObject.active);
        }

        private void ShowTime(int min, int sec)
        {
            SetMinutes(min);
            SetSeconds(sec);
        }

        private void ShowTime(float floatSec)
        {
            // Example: 125.7 s gives min = 2 and sec = floor(125.7 - 120) = 5, shown as "02" and
            // "05". Seconds are floored, so 59.9 shows "00" "59".
            var min = Mathf.FloorToInt(floatSec / 60f);
            var sec = Mathf.FloorToInt(floatSec - min * 60);
            ShowTime(min, sec);
        }

        public static void SetLevelTimer(int min, int sec, Action onComplete)
        {
            _instance._onComplete = onComplete;
            _instance.gameObject.SetActive(true);
            // Stored in seconds: 2 min 5 s becomes 125.
            _instance._timeRemaining = min*60 + sec;
        }

        public static void SetLevelTimer(int secs, Action onComplete)
        {
            _instance._onComplete = onComplete;
            _instance.gameObject.SetActive(true);
            _instance._timeRemaining = secs;
        }

        /// <summary>
        /// Remaining time in seconds, counted down by Time.deltaTime in Update.
        /// </summary>
        private float _timeRemaining;

        public void Update()
        {
            // Zero whole seconds means idle or finished. This check skips a timer that was never
            // started and stops Update after completion, so the callback fires only once per
            // countdown. A timer set to less than one second never counts down or calls back.
            if (Mathf.FloorToInt(_timeRemaining) == 0)
                return;

            _timeRemaining -= Time.deltaTime;
            ShowTime(_timeRemaining);

            // Checked after the redraw, so the display shows "00" "00" on the frame the callback
            // runs.
            if (Mathf.FloorToInt(_timeRemaining) == 0)
                if (_onComplete != null)
                    _onComplete();
        }
    }
}
