/*
 * Runs a timed jousting scene: a sheep carrying a knight rides out and back, and a horse (tweened
 * by RunInCop) rides across. Any killable NPC caught in their path dies as a covered accident.
 * Init finds the child objects, deactivates the object and starts one Joust after a random delay.
 * Joust decides in advance whether the knight will fall and starts the WaitDriveInComplete
 * coroutine, which polls _isRun to order the moves. _isRun is shared state: RunIn sets it, and its
 * tween's OnComplete clears it. RoadKill reads it to kill only while the sheep is moving.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using Pathfinding;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjKnightAi : UObjectBase
    {
        /// <summary>
        /// SHEEP_RUN and KNIGHT_RUN are both "Run", but each is played on a different animator.
        /// </summary>
        private const string SHEEP_RUN = "Run", SHEEP_STAND = "Stand", KNIGHT_RUN = "Run",
                            KNIGHT_FAll = "Fall", KNIGHT_LANCE_UP = "LanceUp";
        /// <summary>
        /// FALL_DISTANCE is used both as the horse-to-sheep distance that knocks the knight down
        /// and as the radius of the road-kill sphere.
        /// </summary>
        private const float FALL_DISTANCE = 10f;

        private tk2dSpriteAnimator _sheepAnim, _knightAnim, _horseAnim;
        private GameObject _sheepGO, _knightGO, _horseGO, _instSheep, _instHorse;
        /// <summary>
        /// _isRun is true while the sheep's tween is running. _fall is set by Joust and read once
        /// on the return ride.
        /// </summary>
        private bool _isRun, _fall;

        public UObjKnightAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _sheepGO = GOManager.GetChildByName(gameObject, "Sheep");
            _knightGO = GOManager.GetChildByName(_sheepGO, "Knight");
            _horseGO = GOManager.GetChildByName(gameObject, "Horse");
            _sheepAnim = _sheepGO.GetComponent<tk2dSpriteAnimator>();
            _knightAnim = _knightGO.GetComponent<tk2dSpriteAnimator>();
            _horseAnim = _horseGO.GetComponent<tk2dSpriteAnimator>();
            _instSheep = GOManager.GetChildByName(_sheepGO, "InstAnchor");
            _instHorse = GOManager.GetChildByName(_horseGO, "InstAnchor");
            Deactivate();
            // The first joust starts 15000 to 29999 timer units after Init, because the integer
            // overload of Random.Range excludes its upper bound.
            AddTimer(Random.Range(15000, 30000), Joust, true);
        }

        public void Joust()
        {
            // Random.Range(1, 101) yields 1 to 100, so values 1 to 59 pass this test, a 59 in 100
            // chance that the knight falls.
            if (Random.Range(1, 101) < 60)
            {
                _fall = true;
            }
            StartCoroutine(WaitDriveInComplete(new Vector3(600f, 0, 0), new Vector3(800f, 0, 0)));
            // The three timers at 100, 150 and 200 each restart the lance-up animation, which then
            // returns to running through LanceUp's completion handler.
            AddTimer(100, LanceUp, true);
            AddTimer(150, LanceUp, true);
            AddTimer(200, LanceUp, true);
        }

        private void CheckPosFall()
        {
            if (Vector3.Distance(_horseGO.transform.position, _sheepGO.transform.position) < FALL_DISTANCE)
            {
                Fall();
            }
        }

        private IEnumerator WaitDriveInComplete(Vector3 vectorKnight, Vector3 vectorCop)
        {
            // The road-kill check runs repeatedly for the whole joust, and RoadKill does nothing
            // while _isRun is false.
            AddTimer(5, AddPosRoadKill, false);
            RunIn(vectorKnight);
            // The loop waits for RunIn's tween to clear _isRun. The check every 0.3 s means up to
            // 0.3 s can pass after the 7 s ride before Stop runs.
            while (_isRun)
                yield return new WaitForSeconds(.3f);
            Stop();
            Flip();
            yield return new WaitForSeconds(1f);
            // The sheep returns by tweening localPosition to the negated vector. With (600, 0, 0)
            // the target is (-600, 0, 0), an absolute target on the far side rather than a step
            // back to the start.
            RunIn(-vectorKnight);
            if (_fall)
            {
                // The fall check only starts on the return ride, while the horse is tweening
                // toward the sheep.
                AddTimer(2, CheckPosFall, false);
            }
            RunInCop(vectorCop);
            // This second wait follows the sheep's 7 s tween again, not the horse's 6 s one.
            while (_isRun)
                yield return new WaitForSeconds(.3f);
            Stop();
            // Deleting the timers at the end stops both the road-kill check and any fall check.
            DeleteTimers();
        }

        private void RunInCop(Vector3 vector)
        {
            // The horse's position tweens to an absolute localPosition over 6 s with linear
            // easing.
            HOTween.To(_horseGO.transform, 6, new TweenParms().Prop("localPosition", vector).Ease(Holoville.HOTween.EaseType.Linear));
        }

        private void RunIn(Vector3 vector)
        {
            // The OnComplete callback that clears _isRun is what lets the coroutine's wait loops
            // end. _isRun is set right after starting the tween so the loops see it as running.
            HOTween.To(_sheepGO.transform, 7, new TweenParms().Prop("localPosition", vector).Ease(Holoville.HOTween.EaseType.Linear).OnComplete(() => { _isRun = false; }));
            _isRun = true;
            _sheepAnim.Play(SHEEP_RUN);
            _knightAnim.Play(KNIGHT_RUN);
        }

        private void Stop()
        {
            _sheepAnim.Play(SHEEP_STAND);
            _knightAnim.Stop();
        }

        private void Flip()
        {
            var vector = _sheepGO.transform.localScale;
            // Negating localScale.x mirrors the sheep and every child attached to it, the knight
            // included.
            vector.x *= -1;
            _sheepGO.transform.localScale = vector;
        }

        private void Fall()
        {
            // Moving the knight to this object's parent detaches it from the sheep, so it stays
            // where it fell while the sheep rides on.
            _knightGO.transform.parent = this.gameObject.transform.parent;
            _knightAnim.Play(KNIGHT_FAll);
            // When the fall animation ends, the knight fades out, and the fade callback destroys
            // the Alpha helper and hides the knight.
            _knightAnim.AnimationCompleted = (a, b) =>
            {
                     _knightAnim.Stop();
                     Alpha alpha = new Alpha(_knightGO);
                     alpha.OnFadeOut = () =>
                     {
                         alpha.Destruct();
                         _knightGO.SetActive(false);
                     };
                     alpha.FadeOut();
            };
        }
        
        private void LanceUp()
        {
            _knightAnim.Play(KNIGHT_LANCE_UP);
            // Assigning AnimationCompleted replaces any earlier handler, so after each lance-up
            // the knight goes back to the run clip.
            _knightAnim.AnimationCompleted = (a, b) =>
            {
                _knightAnim.Play(KNIGHT_RUN);
            };
        }

        private void AddPosRoadKill()
        {
            // Kills are checked around two anchors, one on the sheep and one on the horse.
            RoadKill(_instSheep.transform.position);
            RoadKill(_instHorse.transform.position);
        }

        private void RoadKill(Vector3 pos)
        {
            if (!_isRun) return;
            Vector3 position = pos;
            // The sphere's radius is FALL_DISTANCE, and 512 is passed as the layer mask to
            // Physics.OverlapSphere.
            Collider[] col = Physics.OverlapSphere(position, FALL_DISTANCE, 512);
            for (int i = 0; i < col.Length; i++)
            {
                // Instance ids are compared so that colliders on this object are skipped.
                if (gameObject.GetInstanceID() != col[i].gameObject.GetInstanceID())
                {
                    NpcBase npcObj = NpcController.GetNpcFromObject(col[i].gameObject);
                    // Only NPCs that are alive and killable are affected, so a body already on the
                    // ground is not killed again.
                    if (npcObj != null && !npcObj.StatusData.IsDead && npcObj.StatusData.IsKillable)
                    {
                        // The status flags are set before KillNpc runs, so the death is recorded
                        // as an accident that is already reported and covered.
                        npcObj.StatusData.KilledWithAccident = true;
                        npcObj.StatusData.IsReportedToCops = true;
                        npcObj.StatusData.IsCovered = true;
                        NpcController.KillNpc(npcObj);
                        npcObj.ShowHorizontalRoadBloodTraceAndHideBody();
                    }
                }
            }
        }

        public override void Use()
        {
            base.Use();
        }
        
        void OnDestroy()
        {
            Destruct();
        }
    }
}
