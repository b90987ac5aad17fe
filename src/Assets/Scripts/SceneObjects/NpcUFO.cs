/*
 * Flies a UFO vehicle to its arrival point, shows a ray, spawns its NPCs, and runs its own looping
 * visual effects meanwhile. Init looks up the child objects, registers LightUpdate and ScaleShadow
 * on the base timer list, and starts an endless bob: MoveUp and MoveDown start each other from
 * their tween callbacks. LightUpdate steps a shared index and cycle counter through the light
 * patterns. The base Reset clears every timer, so the light and shadow timers are registered again
 * each time a drive-out completes.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.SceneObjects
{
    public class NpcUFO : NpcVehicleBaseAi
    {
        private GameObject _lights;
        private GameObject _light1;
        private GameObject _light2;
        private GameObject _light3;
        private GameObject _UFO;
        private GameObject _rayGO;
        private GameObject _spawnerContainer;
        private GameObject _shadow;
        private tk2dSpriteAnimator _rayAnim;
        private GameObject[] _lightArr1;
        private GameObject[] _lightArr2;
        /// <summary>
        /// index is the position in the light child arrays, and cycle picks the pattern LightUpdate
        /// runs; 0 to 2 are patterns, and any other value resets.
        /// </summary>
        private int index;
        private int cycle;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _UFO = GOManager.GetChildByName(Clip, "UFO");
            _rayGO = GOManager.GetChildByName(Clip, "Ray");
            _rayAnim = _rayGO.GetComponent<tk2dSpriteAnimator>();
            _lights = GOManager.GetChildByName(_UFO, "Lights");
            _light1 = GOManager.GetChildByName(_lights, "Light1");
            _light2 = GOManager.GetChildByName(_lights, "Light2");
            _light3 = GOManager.GetChildByName(_lights, "Light3");
            _spawnerContainer = GOManager.GetChildByName(clip,"SpawnerContainer");
            _shadow = GOManager.GetChildByName(clip,"Shadow");
            _lightArr1 = GOManager.GetAllChilds(_light1).ToArray();
            _lightArr2 = GOManager.GetAllChilds(_light2).ToArray();
            CanRoadKill = false;
            _rayGO.SetActive(false);
            // These must be added after base.Init, because base.Init calls Reset, which clears the
            // timer list.
            AddTimer(10, LightUpdate, false);
            AddTimer(3, ScaleShadow, false);
            MoveUp();
        }


        private void MoveUp()
        {
            // The Prop flag true makes the offset relative, so the UFO rises 5 units from wherever
            // it is. On completion MoveDown starts, and the two keep alternating.
            HOTween.To(_UFO.transform, 0.8f, new TweenParms().Prop("localPosition", new Vector3(0f, 5f, 0f), true).Ease(EaseType.Linear).OnComplete(MoveDown));
        }

        private void MoveDown()
        {
            HOTween.To(_UFO.transform, 0.8f, new TweenParms().Prop("localPosition", new Vector3(0f, -5f, 0f), true).Ease(EaseType.Linear).OnComplete(MoveUp));
        }

        private void ShowLight(GameObject[] go, int index)
        {
            FadeOut(go[index]);
        }

        /// <summary>
        /// Advances index and wraps it to 0 at max, adding one to cycle on each wrap. With max 3,
        /// index goes 0, 1, 2, then back to 0 with cycle + 1. With max 1, every call wraps and
        /// increments cycle.
        /// </summary>
        private void IndexCount(int max)
        {
            if (index + 1 < max) {
                index++;
            }
            else {
                index = 0;
                cycle++;
            }
        }

        /// <summary>
        /// Shows the object and fades it out. When the fade ends, alpha is set back to 1 before the
        /// object is hidden, so the next activation starts opaque, and then the Alpha helper is
        /// destructed.
        /// </summary>
        private void FadeOut(GameObject go)
        {
            go.SetActive(true);
            Alpha alpha = new Alpha(go);
            alpha.OnFadeOut = () => {
                alpha.SetAlpha(1f);
                if (go != null) {
                    go.SetActive(false);
                }
                alpha.Destruct();
            };
            alpha.FadeOut(0, 60);
        }

        private void SetAciveChild(GameObject[] _go,bool active)
        {
            for (int i = 0; i < _go.Length; i++)
            {
                _go[i].SetActive(active);
            }
        }

        /// <summary>
        /// Cycle 0 fades one child of Light1 at index, and cycle 1 does the same for Light2. Cycle
        /// 2 switches whole groups on by index parity, with all their children active. Any higher
        /// cycle hides every child and sets cycle back to 0. Light3 toggles on every call. With
        /// three children per group, nine calls cover cycles 0 to 2 and the tenth hits the reset.
        /// IndexCount still runs after the reset, so the next cycle 0 starts at index 1.
        /// </summary>
        private void LightUpdate()
        {
            switch (cycle)
            {
                case 0:
                    _light2.SetActive(false);
                    _light1.SetActive(true);
                    ShowLight(_lightArr1, index);
                    break;
                case 1:
                    _light1.SetActive(false);
                    _light2.SetActive(true);
                    ShowLight(_lightArr2, index);
                    break;
                case 2:
                    if (index % 2 == 0) {
                        _light1.SetActive(true);
                        _light2.SetActive(false);
                        SetAciveChild(_lightArr1, true);
                    } else {
                        _light2.SetActive(true);
                        _light1.SetActive(false);
                        SetAciveChild(_lightArr2, true);
                    }
                    break;
                default:
                    cycle = 0;
                    SetAciveChild(_lightArr1, false);
                    SetAciveChild(_lightArr2, false);
                    break;
            }
            IndexCount(_lightArr1.Length);
            if (_light3.activeSelf) {
                _light3.SetActive(false);
            } else {
                _light3.SetActive(true);
            }
        }

        public override void DriveIn()
        {
            if (VehiclePhase != DrivePhaseE.Reseted)
                return;
            base.DriveIn();
            // On arrival the ray plays and CheckDistance is registered. NPC generation waits for a
            // 100-count timer instead of running at once.
            HOTween.To(this.gameObject.transform, 10f, new TweenParms().Prop("position", GetArrivalPoint(), false).Ease(EaseType.EaseOutSine).OnComplete(() => {
                VehiclePhase = DrivePhaseE.DrivedIn;
                _rayGO.SetActive(true);
                _rayAnim.Play();
                AddTimer(20, CheckDistance, false);
                AddTimer(100, () =>
                {
                    GenerateNpc();
                });
            }));
            _rayAnim.AnimationCompleted = (a, b) => {
                
            };
        }

        private void CheckDistance()
        {
            // MinDistanceAliens returns 1000 when nothing has spawned, so the ray replays only
            // after a spawned NPC comes within 10 units of the spawner container.
            if (MinDistanceAliens() < 10f && !_rayAnim.Playing)
                _rayAnim.Play();
        }

        private void ScaleShadow()
        {
            // Scale grows with the gap between the shadow and the UFO. A distance of 22 gives 22 /
            // 110 + 0.8 = 1.0, and a distance of 0 gives 0.8.
            float x = Vector3.Distance(_shadow.transform.position, _UFO.transform.position) / 110 + 0.8f;
            _shadow.transform.localScale = new Vector3(x,x,0);
        }

        private float MinDistanceAliens()
        {
            float min = 1000f;
            float newDist = 0f;
            foreach (var item in NpcSpawnedNpcList)
            {
                newDist = Vector3.Distance(item.GetReyCastPosition(), _spawnerContainer.transform.position);
                if (newDist < min)
                {
                    min = newDist;
                }
            }
            return min;
        }

        public override void DriveOut()
        {
            if (VehiclePhase != DrivePhaseE.DrivedIn && VehiclePhase != DrivePhaseE.Spawned)
                return;
            RemoveFromTimer(CheckDistance);
            VehiclePhase = DrivePhaseE.DrivingOut;
            HOTween.To(this.gameObject.transform, 5f, new TweenParms().Prop("position", GetLeavePoint(), false).Ease(EaseType.EaseInOutSine).OnComplete(() => {
                Reset();
                // Reset has emptied the timer list, so the looping effects are registered again
                // here.
                AddTimer(10, LightUpdate, false);
                AddTimer(3, ScaleShadow, false);
            }));
        }
    }
}
