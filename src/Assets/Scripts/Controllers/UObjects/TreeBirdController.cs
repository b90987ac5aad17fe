/*
 * Animates the tk2d bird sprite on a tree. The bird flies off at random, when the tree's
 * UObjTreeAi is highlighted, or for good once the tree is used, and it flies back when the
 * highlight ends. Update starts a clip only while none is running, and the AnimationCompleted
 * callback set in BirdInit ends each clip. For FlyAway, that callback clears the busy flag only
 * after a delay run by the tree's own timer list, which FixedUpdate advances.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers.UObjects
{
    public class TreeBirdController : MonoBehaviour
    {
        /// <summary>
        /// Member names double as clip names, so the bird's clips must be named exactly like these.
        /// </summary>
        private enum TreeBird
        {
            Stay,
            FlyAway,
            FlyIn,
            Absent,
        }

        private GameObject _tree;
        private UObjectBase _treeUo;
        private tk2dSpriteAnimator _bird;
        private GameObject _birdGo;
        private bool _birdAway;
        /// <summary>
        /// While true, Update does nothing; the completion callback clears it.
        /// </summary>
        private bool _birdAnimated;
        /// <summary>
        /// Makes the callback deactivate the bird once its FlyAway finishes.
        /// </summary>
        private bool _birdDisable;

        private List<TimerCustom> _timerList = new List<TimerCustom>();
        private static bool _completed = false;

        // Use this for initialization
        private void Start ()
        {
            _tree = gameObject;
            
            _birdGo = _tree.GetChildByName("Bird");

            if (_birdGo == null)
            {
                return;
            }

            _treeUo = _tree.GetComponent<UObjTreeAi>();

            _bird = _birdGo.GetComponent<tk2dSpriteAnimator>();

            BirdInit();

            // Range(0, 10) gives 0 to 9, of which 0 and 5 pass, so about one tree in five starts
            // with its bird hidden.
            if (UnityEngine.Random.Range(0, 10)%5 == 0)
            {
                _birdGo.SetActive(false); ;    
            }
        }

        private void BirdInit()
        {
            // After FlyAway the bird shows Absent, and _birdAnimated is cleared only after a
            // random timer count of 100 to 999.
            _bird.AnimationCompleted = (a, b) =>
            {
                if (_bird.CurrentClip.name == TreeBird.FlyAway.ToString())
                {
                    _birdAway = true;
                    _bird.Play(TreeBird.Absent.ToString());

                    AddTimer(UnityEngine.Random.Range(100,1000), () =>
                    {
                        _birdAnimated = false;
                    });

                    if (_birdDisable)
                    {
                        _birdGo.SetActive(false);
                    }
                }

                if (_bird.CurrentClip.name == TreeBird.FlyIn.ToString())
                {
                    _birdAnimated = false;
                    _birdAway = false;

                    _bird.Play(TreeBird.Stay.ToString());
                }
            };
        }

        private void BirdFlyAway()
        {
            _birdAnimated = true;
            _bird.Play(TreeBird.FlyAway.ToString());
        }

        private void BirdFlyIn()
        {
            _birdAnimated = true;
            _bird.Play(TreeBird.FlyIn.ToString());
        }

        /// <summary>
        /// A bird already off the tree is hidden at once; otherwise FlyAway plays and the callback
        /// hides it.
        /// </summary>
        private void BirdAwayForever()
        {
            if (_birdAway)
            {
                _birdGo.SetActive(false);
            }
            else
            {
                _bird.Play(TreeBird.FlyAway.ToString());
                _birdAnimated = true;
                _birdDisable = true;
            }
        }

        // Update is called once per frame
        void Update ()
        {
            if (_birdGo == null || _treeUo == null)
            {
                return;
            }

            if (_birdAnimated)
            {
                return;
            }

            // Range(0, 100) gives 0 to 99 and only 0 and 99 pass, a 2% chance per frame.
            if (UnityEngine.Random.Range(0, 100)%99 == 0)
            {
                BirdFlyAway();
            }

            // Skips a frame in which the random check above has just started FlyAway.
            if (_treeUo.IsUsed && !_birdAnimated)
            {
                BirdAwayForever();
            }

            if (_treeUo.IsHighlighted && !_birdAway)
            {
                BirdFlyAway();
            }
            if (!_treeUo.IsHighlighted && _birdAway)
            {
                BirdFlyIn();
            }
        }

        private void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
        {
            var timer = new TimerCustom();
            timer.InitTimer(cnt, () =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                _completed = true;
                _timerList.Remove(timer);
            }, nullAfterComplete);
            _timerList.Add(timer);
        }

        public void FixedUpdate()
        {
            for (int i = _timerList.Count - 1; i >= 0; i--)
            {
                _timerList[i].ProcessTimer();
            }
        }
    }
}
