/*
 * Drives a full-screen fade overlay whose steps are queued on a task executor so that they run in
 * order over time. ShowAndHide fades the background in, fires the registered hide callbacks at
 * full cover, fades out, hides, and then fires the completion callbacks. With a title, it also
 * fades the title in and out and can insert a load check before the fade-out. ShowServerShadow and
 * HideServerShadow instead hold a partial overlay with a light and title until told to hide.
 * Callbacks collected through AddOnHide and AddOnComplete are cleared after they fire, so each
 * fires once.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;

namespace App.View.Interface
{
    public class GameShadow : VisualComponent
    {
        private Action _onHide;
        private Action _onComplete;

        /// <summary>
        /// _alpha fades the Bg object and _alphaTitle fades the Title object; both are built in
        /// InitChilds.
        /// </summary>
        private Alpha _alpha;
        private Alpha _alphaTitle;

        private TKSprite _sprite;
        private GameObject _bg;
        private GameObject _light;
        private GameObject _title;
        private bool _showTitle;

        private TaskExecutor _taskExecutor = new TaskExecutor();


        public GameShadow()
            : base(string.Empty)
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("gui", "Shadow");
        }

        protected override void InitChilds()
        {
            _bg = GameObjectManager.GOManager.GetChildByName(_clip, "Bg");
            _light = GameObjectManager.GOManager.GetChildByName(_clip, "Light");
            _title = GameObjectManager.GOManager.GetChildByName(_clip, "Title");

            _alpha = new Alpha(_bg);
            _alphaTitle = new Alpha(_title);
            // The title starts transparent and inactive; only the title path of ShowAndHide
            // activates it.
            _alphaTitle.SetAlpha(0);
            _sprite = new TKSprite(_bg);
            GameObjectManager.GOManager.SetActive(_title, false);
        }

        protected override void DestructChilds()
        {
            _alpha.Destruct();
            _alpha = null;

            _alphaTitle.Destruct();
            _alphaTitle = null;

            _taskExecutor.Destruct();
            _taskExecutor = null;

            _sprite.Destruct();
            _sprite = null;

            _light = null;
            _title = null;
            _bg = null;
        }
        

        protected override void OnShow()
        {
            // Each show starts from a transparent background, so StartShow fades in from zero.
            _alpha.SetAlpha(0);
        }

        protected override void OnHide()
        {
        }

        public void AddOnComplete(Action onComplete)
        {
            // Delegates combine, so repeated calls stack callbacks, and all of them fire at the
            // next CheckComplete.
            _onComplete += onComplete;
        }

        public void AddOnHide(Action onHide)
        {
            // Stacked callbacks all fire at the next Invoke.
            _onHide += onHide;
        }

        private void CheckComplete()
        {
            if (_onComplete != null)
            {
                _onComplete();
            }

            // It is cleared after the call so that later cycles do not fire the same callbacks
            // again.
            _onComplete = null;
        }

        public void ShowAndHide(Action onHide = null, Action onComplete = null, bool showTitle = false, Func<bool> isLoad = null)
        {
            // A call made while the overlay is shown is ignored, along with the callbacks passed
            // to it.
            if (IsShow())
            {
                return;
            }

            if (onComplete != null)
            {
                _onComplete += onComplete;
            }

            GameObjectManager.GOManager.SetActive(_light, false);

            // Adding a null onHide leaves the delegate unchanged.
            _onHide += onHide;

            if (showTitle)
            {
                _title.SetActive(true);
                
                _taskExecutor.AddInstantTask(new TaskAction(Show), false);
                _taskExecutor.AddInstantTask(new TaskAction(StartShow, 1), false);
                // Each pause equals the length of the fade queued just before it (10 for a
                // fade-in, 15 for a fade-out), so the next step follows that fade.
                _taskExecutor.Pause(10);
                _taskExecutor.AddInstantTask(new TaskAction(() => { _alphaTitle.FadeIn(1 ,15, true); }), false);
                _taskExecutor.Pause(15);
                _taskExecutor.AddInstantTask(new TaskAction(Invoke), false);
                
                if (isLoad != null)
                {
                    // The load check is queued with AddTask rather than AddInstantTask, between
                    // the hide callbacks and the second fade, so it runs while the overlay covers
                    // the screen.
                    _taskExecutor.AddTask(new TaskFunction(isLoad), false);
                }

                // The background is faded to full again, then the title fades out over 15 while
                // StartHide fades the background, and the pause of 15 lets both finish before
                // Hide.
                _taskExecutor.AddInstantTask(new TaskAction(StartShow, 1), false);
                _taskExecutor.Pause(10);
                _taskExecutor.AddInstantTask(new TaskAction(() => { _alphaTitle.FadeOut(0 ,15, 0); }), false);

                _taskExecutor.AddInstantTask(new TaskAction(StartHide, 0), false);
                _taskExecutor.Pause(15);
                _taskExecutor.AddInstantTask(new TaskAction(Hide), false);
                _taskExecutor.AddInstantTask(new TaskAction(CheckComplete), false);

            }
            else
            {
                _taskExecutor.AddInstantTask(new TaskAction(Show), false);
                _taskExecutor.AddInstantTask(new TaskAction(StartShow, 1), false);
                _taskExecutor.Pause(10);
                // Hide callbacks run once the background has faded in, before any fade-out begins.
                _taskExecutor.AddInstantTask(new TaskAction(Invoke), false);
                _taskExecutor.AddInstantTask(new TaskAction(StartHide, 0), false);
                _taskExecutor.Pause(15);
                _taskExecutor.AddInstantTask(new TaskAction(Hide), false);
                // Completion callbacks run last, after Hide.
                _taskExecutor.AddInstantTask(new TaskAction(CheckComplete), false);
            }
        }

        private void Invoke()
        {
            if (_onHide != null)
            {
                _onHide();
                _onHide = null;
            }
        }

        private void StartShow(double alpha)
        {
            // Skipping the fade when not initialised keeps queued steps away from _alpha, which
            // exists only between InitChilds and DestructChilds.
            if (!_isInit)
            {
                return;
            }

            _alpha.FadeIn(alpha, 10, true);
        }

        private void StartHide(double alpha)
        {
            if (!_isInit)
            {
                return;
            }

            _alpha.FadeOut(alpha, 15);
        }

        private void StartShowTitle(double alpha)
        {
            if (!_isInit)
            {
                return;
            }

            _alphaTitle.FadeIn(alpha, 10, true);
        }

        private void StartHideTitle(double alpha)
        {
            if (!_isInit)
            {
                return;
            }

            _alphaTitle.FadeOut(alpha, 15);
        }

        public void ShowServerShadow()
        {
            if (IsShow())
            {
                return;
            }

            _taskExecutor.AddInstantTask(new TaskAction(Show), false);
            _taskExecutor.AddInstantTask(new TaskAction(() => { GameObjectManager.GOManager.SetActive(_light, true); }), false);
            // The background stops at 0.7 alpha, leaving the scene partly visible under the light
            // and the title.
            _taskExecutor.AddInstantTask(new TaskAction(() => { _alpha.FadeIn(0.7, 15, true); }), false);
            _taskExecutor.AddInstantTask(new TaskAction(() => { _alphaTitle.FadeIn(1, 15, true); }), false);
        }

        public void HideServerShadow()
        {
            if (!IsShow())
            {
                return;
            }

            // Waits 30 before fading, then takes the background and title to 0 over 15 and turns
            // the light off; the final pause of 15 lets the fades finish before Hide.
            _taskExecutor.Pause(30);
            _taskExecutor.AddInstantTask(new TaskAction(() => { _alpha.FadeOut(0, 15); }), false);
            _taskExecutor.AddInstantTask(new TaskAction(() => { _alphaTitle.FadeIn(0, 15, true); }), false);
            _taskExecutor.AddInstantTask(new TaskAction(() => { GameObjectManager.GOManager.SetActive(_light, false); }), false);
            _taskExecutor.Pause(15);
            _taskExecutor.AddInstantTask(new TaskAction(Hide), false);
        }
    }
}
