/*
 * Drives a neon dancefloor light show. Start finds the floor, then Animate picks an animation (the
 * one set by SetAnimNext, else a random one), and RunAnimation shows its frames one by one through
 * NeonDfBox. Timing runs on delayed callbacks in a shared static timer list, which only the last
 * registered controller advances in FixedUpdate. Each timer remembers the chain counter from when
 * it was created and skips its callback if the counter has moved, so StopAnim and a resuming
 * TurnOff cancel every pending step before they start their own.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.Objects.NeonDancefloor
{
    public class NeonDfController : MonoBehaviour
    {
        private static int _secPerAnim = 200; // время между анимациями
        private static List<NeonDfAnim> _animAllList = new List<NeonDfAnim>(); // активные анимации, которые будут меняться
        private static bool _pauseAnim;
        private static NeonDfAnim _preferAnim;
        private static NeonDfAnim _currAnim;
        private static int _frame;
        private static bool _animFinish = false;
        private static List<TimerCustom> _timerList = new List<TimerCustom>();
        private static bool _completed;
        private static int _chain; // текущая цепочка таймеров анимации
        private static List<TimerCustom> _doneTimers = new List<TimerCustom>();
        private static NeonDfController _ticker; // the one instance that advances the shared timers

        public void Start()
        {
            GameObject assetRoot = GameObject.Find("AssetRoot");
            GameObject level = GOManager.GetChildByName(assetRoot, "Level");
            GameObject uObjectsContainer = GOManager.GetChildByName(level, "UObjectsContainer");
            // The floor is looked up under StaticZ first, then under DynamicZ; if neither has it,
            // this controller stays idle and never becomes the ticker.
            GameObject dancefloor = GOManager.GetChildByName(GOManager.GetChildByName(uObjectsContainer, "StaticZ"), "Dancefloor")
                ?? GOManager.GetChildByName(GOManager.GetChildByName(uObjectsContainer, "DynamicZ"), "Dancefloor");
            if (dancefloor == null)
                return;

            // A new floor (a level loaded again) starts afresh: the timers and pause of the last
            // one are dropped.
            _ticker = this;
            _timerList.Clear();
            _pauseAnim = false;
            _frame = 0;
            NeonDfBox.Init(dancefloor);
            _animAllList = NeonDfData.AllAnims();
            Animate();
        }

        public static void SetAnimNext(NeonDfAnim anim)
        {
            Debug.Log("SetAnimNext");
            _preferAnim = anim;
        }

        public static void StopAnim(int frame, bool clear = true)
        {
            Debug.Log("StopAnim " + frame);
            _pauseAnim = true;
            // Bumping the chain voids the pending frame or next-animation timer, so only the
            // FinishPause timer added below carries the show on.
            _chain++;
            if (clear) NeonDfBox.Clear();

            AddTimer(frame, FinishPause);
        }

        /// <summary>
        /// Continues _currAnim from _frame; if the pause cut into the gap between animations,
        /// _frame is already 0 and the same animation restarts.
        /// </summary>
        private static void FinishPause()
        {
            Debug.Log("FinishPause");
            _pauseAnim = false;
            RunAnimation();
        }

        public static void TurnOff(bool act)
        {
            NeonDfBox.TurnOff();
            // Resumes only when going from paused to on with an animation already chosen;
            // switching off just sets the pause, so the next pending frame timer finds it and
            // schedules nothing more.
            var resume = _pauseAnim && !act && _currAnim != null;
            _pauseAnim = act;
            if (resume)
            {
                _chain++;
                RunAnimation();
            }
        }

        private static void Animate() // выбор и подготовка анимаций
        {
            if (_animAllList.Count == 0)
                return;

            if (_preferAnim == null)
            {
                GetRandomAnim();
            }
            else
            {
                _currAnim = _preferAnim;
                _preferAnim = null;
            }

            RunAnimation();
        }

        private static void GetRandomAnim()
        {
            // Random.Range with ints excludes the upper bound, so the colour index is 0 to 3 and
            // the animation index is 0 to Count - 1.
            var cIndex = Random.Range(0, 4);
            _currAnim = _animAllList[Random.Range(0, _animAllList.Count)].SwithColors(cIndex);
        }

        private static void RunAnimation()
        {
            var pattern = NeonDfData.Clear[0];
            if (!_pauseAnim)
            {
                // For a three-frame animation, frames 0, 1 and 2 show on successive calls; the
                // fourth call sees _frame 3, clears the floor and waits _secPerAnim before Animate
                // picks the next one.
                if (_frame >= _currAnim.FramesCount())
                {
                    // если кадры закончились, пауза и меняем анимацию

                    _frame = 0;
                    _animFinish = true;
                    NeonDfBox.Clear();
                    AddTimer(_secPerAnim, Animate);
                }
                else
                {
                    pattern = _currAnim[_frame];
                    _frame++;
                    _animFinish = false;
                }

                if (!_animFinish)
                {
                    NeonDfBox.ShowPattern(pattern);
                    AddTimer(_currAnim.Rate, RunAnimation); // устанавливает время кадров

                }
            }
        }

        private static void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
        {
            var tc = new TimerCustom();
            var chain = _chain;
            tc.InitTimer(cnt, () =>
            {
                if (onComplete != null && chain == _chain)
                    onComplete();
                _completed = true;
                if (nullAfterComplete) _doneTimers.Add(tc);
            }, nullAfterComplete);

            _timerList.Add(tc);
        }

        public void FixedUpdate()
        {
            if (_ticker != this)
                return;
            // Count is read on every pass, so timers added by callbacks during this loop are
            // processed in the same tick too.
            for (int i = 0; i < _timerList.Count; i++)
            {
                _timerList[i].ProcessTimer();
            }

            // Finished timers are removed after the loop rather than inside it, so the indices
            // stay valid while callbacks run.
            if (_doneTimers.Count > 0)
            {
                _timerList.RemoveAll(_doneTimers.Contains);
                _doneTimers.Clear();
            }
        }
    }
}
