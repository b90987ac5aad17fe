/*
 * Runs an eye trap that kills a person thrown onto it and tracks how hungry it is. Each kill
 * raises victumCount. A hunger timer then either resets the count or threatens the player, turns
 * the eye red and later activates a random tentacle and the RunCarnaval trigger action. Update,
 * driven by its own timer, moves the Pupil and Albumen children toward the player or to random
 * points on an ellipse. It also fades the sprite colours between the normal and red palettes while
 * _activateRedEye or _activateNormalEye is set. Init must run first, and the tentacle list exists
 * only once the UObjInit timer has fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Logic.TriggerActions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.SceneObjects
{
    public class UObjEyeAi : UObjectBase
    {
        private tk2dSpriteAnimator _animActive;
        private DialogController _dialogController;
        /// <summary>
        /// Interval for the CheckVictum timer. DELAY_BEFORE_ATTACK is the wait between a failed
        /// hunger check and AttackTentacle.
        /// </summary>
        private const int HUNGER_REFRESH = 3000;
        private const int DELAY_BEFORE_ATTACK = 300;
        /// <summary>
        /// A hunger attack is scheduled only while NpcController reports fewer NPCs than this.
        /// </summary>
        private const int MAX_COUNT_NPC_FOR_SPAWN = 90;
        /// <summary>
        /// If the player is within this distance of the Center child, the eye tracks the player;
        /// beyond it, the eye wanders.
        /// </summary>
        private const float DISTANCE_PLAYER = 100f;

        private List<UObjectBase> _tentacleList;
        /// <summary>
        /// Hunger threshold. A kill adds the whole of minVictumCount to victumCount, so a single
        /// kill meets it. With the default 10, one kill takes the count from 0 to 10, and the next
        /// CheckVictum resets it instead of threatening.
        /// </summary>
        public int minVictumCount = 10;
        public int victumCount;
        private int _victumUserCount;

        /// <summary>
        /// The *1 colours are applied to the Sclera sprite and the *2 colours to the Albumen
        /// sprite. _colorCur1 and _colorCur2 hold the in-between values while a fade runs.
        /// </summary>
        private Color _colorNormal1 = new Color(0.55f, 0.83f, 1);
        private Color _colorRed1 = new Color(0.7f, 0.18f, 0.24f);

        private Color _colorNormal2 = new Color(0.71f, 1, 0.93f);
        private Color _colorRed2 = new Color(1, 0.46f, 0.58f);

        private Color _colorCur1 = new Color(0, 0, 0);
        private Color _colorCur2 = new Color(0, 0, 0);

        private GameObject _sclera;
        private GameObject _pupil;
        private GameObject _albumen;
        private GameObject _center;

        private tk2dSprite _scleraSP;
        private tk2dSprite _albumenSP;

        private bool _activateRedEye;
        private bool _activateNormalEye;
        private float _angleRnd;
        private float _smoothColor = 0.5f;
        private float _smoothPupil = 1f;
        private float _smoothAlbumen = 1f;

        /// <summary>
        /// Horizontal and vertical semi-axes of the ellipse the Pupil child moves on. a1 and b1 are
        /// the semi-axes used for the Albumen child.
        /// </summary>
        private float a = 25;
        private float b = 12;

        private float a1 = 8;
        private float b1 = 5;

        /// <summary>
        /// base.Init must run first because it provides Active, which is read on the next line. The
        /// child lookups expect Pupil, Albumen and Center under a child named Sclera, which itself
        /// sits under this object.
        /// </summary>
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _animActive = Active.GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody, new Vector2());
            _weapon.Radius = 70;
            ActivationRadius = 40f;
            _weapon.SoundString = AudioController.Instance.S_ROOF_FAN;
            SearchMask = 6656;
            StatusBarText = Lang.Transl("throw person on eye");
            SetScoreOnKill(23, Lang.Transl("person is sliced"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            InitDialogController();
            // _tentacleList is filled only when this timer calls UObjInit, so ActiveRandTentacle
            // and OnDestroy depend on it having fired.
            AddTimer(5, UObjInit, true);
            AddTimer(HUNGER_REFRESH, CheckVictum, false);
            AddTimer(1, Update, false);

            _sclera = GOManager.GetChildByName(gameObject, "Sclera");
            _pupil = GOManager.GetChildByName(_sclera, "Pupil");
            _albumen = GOManager.GetChildByName(_sclera, "Albumen");
            _center = GOManager.GetChildByName(_sclera, "Center");

            _scleraSP = _sclera.GetComponent<tk2dSprite>();
            _albumenSP = _albumen.GetComponentInChildren<tk2dSprite>();

            _colorCur1 = _colorNormal1;
            _colorCur2 = _colorNormal2;

            _scleraSP.color = _colorNormal1;
            _albumenSP.color = _colorNormal2;
        }

        /// <summary>
        /// Runs the supplied action, then checks hunger. Below the threshold it activates a random
        /// tentacle; otherwise it starts the fade back to normal colours and resets the count to 0.
        /// </summary>
        public override void EventCustom(Action act)
        {
            if (act != null) act();

            if (victumCount < minVictumCount)
                ActiveRandTentacle();
            else
            {
                _activateRedEye = false;
                _activateNormalEye = true;
                victumCount = 0;
            }
        }

        /// <summary>
        /// Called by the HUNGER_REFRESH timer. With minVictumCount 10, a count of 0 shows the
        /// hunger message and, if there is room for NPCs, schedules AttackTentacle. A count of 10
        /// shows the other message and restarts the count at 0, so the next check is hungry again
        /// unless another kill happens.
        /// </summary>
        private void CheckVictum()
        {
            if (victumCount < minVictumCount)
            {
                ShowMessage("I want to eat");

                if (NpcController.GetNpcCount() < MAX_COUNT_NPC_FOR_SPAWN)
                    AddTimer(DELAY_BEFORE_ATTACK, AttackTentacle, true);
            }
            else
            {
                ShowMessage("I'm hungry");
                victumCount = 0;
            }
        }

        private void AngrySpawn()
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunCarnaval).Invoke();
        }


        /// <summary>
        /// Starts the red fade and the threat, then checks the count again after 200. A kill in
        /// that window cancels the tentacle and the trigger action.
        /// </summary>
        private void AttackTentacle()
        {
            _activateNormalEye = false;
            _activateRedEye = true;
            ShowMessage("I kill all if you do not give victim");

            AddTimer(200, () =>
            {
                if (victumCount < minVictumCount)
                {
                    ActiveRandTentacle();
                    AngrySpawn();
                }
            }, true);
        }

        private void UObjInit()
        {
            // Collects every registered object whose aiType is Tentacle.
            _tentacleList = UObjectsController.GetList().Where(uobj => uobj.aiType == ObjectAiTypeE.Tentacle).ToList();
        }

        public void ActiveRandTentacle()
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count - 1.
            _tentacleList[Random.Range(0, _tentacleList.Count)].gameObject.GetComponent<UObjTentacleAi>().Activate();
        }

        private void InitDialogController()
        {
            // Loads the dialog prefab, parents it to the eye and places it 80 above and at z -4.5.
            // Local scale is set to one after parenting.
            _dialogController = GOManager.LoadFromResources("Gui/Dialog").GetComponent<DialogController>();
            _dialogController.Init();
            GOManager.SetParent(gameObject, _dialogController.gameObject);
            GOManager.SetZ(_dialogController.gameObject, -4.5f);
            GOManager.SetY(_dialogController.gameObject, 80);
            _dialogController.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Every message passes through Lang.Transl before it is shown, and is removed when the
        /// dialog's timer of 100 runs out.
        /// </summary>
        private void ShowMessage(string text = "")
        {
            _dialogController.ShowDialogTextAndRemoveOnTimer(Lang.Transl(text), 100);
        }

        /// <summary>
        /// Swaps the Normal sprite for the animated Active sprite and applies damage right away.
        /// Both animator callbacks are assigned again on each use.
        /// </summary>
        public override void Use()
        {
            base.Use();
            Normal.SetActive(false);
            Active.SetActive(true);
            _animActive.Play();
            InflictDamage();

            // When the clip ends, the frame is reset and the trap returns to its idle state via
            // Reset.
            _animActive.AnimationCompleted = (c, d) =>
            {
                _animActive.StopAndResetFrame();
                Reset();
            };

            _animActive.AnimationEventTriggered = AnimTriggerAction;
        }

        /// <summary>
        /// A frame whose event int is 1 hides the whole Sclera subtree; a frame with any other
        /// event value shows it again.
        /// </summary>
        private void AnimTriggerAction(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int n)
        {
            var frame = clip.GetFrame(n);
            if (frame.eventInt == 1) _sclera.SetActive(false);
            else _sclera.SetActive(true);
        }

        private void CalcEyePosition(Vector3 playerPosV3)
        {
            var playerPos = new Vector2(playerPosV3.x, playerPosV3.y);
            var eyeCenterPos = new Vector2(_center.transform.position.x, _center.transform.position.y);

            // Atan2 gives the direction to the player in radians, from -π to π. If the player is
            // straight to the right, the angle is 0, so the Pupil target is (25, 0) and the
            // Albumen target is (8, 0). If the player is straight above, the angle is π/2 and the
            // targets are (0, 12) and (0, 5).
            var posOnTarget = playerPos - eyeCenterPos;
            var angle = Mathf.Atan2(posOnTarget.y, posOnTarget.x);

            var outPos = GetPos(angle, a, b);
            var outPosPupil = GetPos(angle, a1, b1);

            GoEyeToPos(outPos, outPosPupil);
        }

        /// <summary>
        /// Point on an axis-aligned ellipse with semi-axes a and b at the given angle. Z is left at
        /// 0.
        /// </summary>
        private Vector3 GetPos(float angle, float a, float b)
        {
            return new Vector3(a * Mathf.Cos(angle), b * Mathf.Sin(angle));
        }

        /// <summary>
        /// Each call moves the current colours a fraction of the way toward red, namely deltaTime ×
        /// 0.5. At 60 frames per second that is about 0.8% of the remaining gap per call, so the
        /// approach slows as it nears red. Only the sclera colour decides completion: every RGB
        /// channel must be within 0.1 of its target.
        /// </summary>
        private void RedEye(Action OnComplete)
        {
            if (!ColorEquals(_colorCur1, _colorRed1, 0.1f))
            {
                _colorCur1 = Color.Lerp(_colorCur1, _colorRed1, Time.deltaTime * _smoothColor);
                _colorCur2 = Color.Lerp(_colorCur2, _colorRed2, Time.deltaTime * _smoothColor);
                _scleraSP.color = _colorCur1;
                _albumenSP.color = _colorCur2;
            }
            else
            {
                if (OnComplete != null)
                    OnComplete();
            }
        }

        /// <summary>
        /// Same exponential fade as RedEye, but toward the normal palette.
        /// </summary>
        private void NormalEye(Action OnComplete)
        {
            if (!ColorEquals(_colorCur1, _colorNormal1, 0.1f))
            {
                _colorCur1 = Color.Lerp(_colorCur1, _colorNormal1, Time.deltaTime * _smoothColor);
                _colorCur2 = Color.Lerp(_colorCur2, _colorNormal2, Time.deltaTime * _smoothColor);
                _scleraSP.color = _colorCur1;
                _albumenSP.color = _colorCur2;
            }
            else
            {
                if (OnComplete != null)
                    OnComplete();
            }
        }

        /// <summary>
        /// The first target moves the Pupil child and the second moves the Albumen child, each as
        /// an eased approach. OnComplete fires only when both are within 0.1 units of their
        /// targets.
        /// </summary>
        private void GoEyeToPos(Vector3 pupilTargetPos, Vector3 albumenTargetPos, Action OnComplete = null)
        {
            _pupil.transform.localPosition = Vector3.Lerp(_pupil.transform.localPosition, pupilTargetPos, Time.deltaTime * _smoothPupil);
            _albumen.transform.localPosition = Vector3.Lerp(_albumen.transform.localPosition, albumenTargetPos, Time.deltaTime * _smoothAlbumen);

            if (Vector3.Distance(_pupil.transform.localPosition, pupilTargetPos) < 0.1 && Vector3.Distance(_albumen.transform.localPosition, albumenTargetPos) < 0.1)
            {
                if (OnComplete != null)
                    OnComplete();
            }
        }

        /// <summary>
        /// With no player, nothing moves and any colour fade pauses.
        /// </summary>
        private void Update()
        {
            var player = NpcController.GetPlayer();
            if (player == null) return;
            var playerPosV3 = player.GetReyCastPosition();

            // Within range the eye tracks the player. Otherwise it eases toward the point at
            // _angleRnd, and a new random angle is picked only once that point is reached. Because
            // the angle goes through Cos and Sin, any value in the random range is a valid
            // direction.
            if (Vector3.Distance(_center.transform.position, playerPosV3) <= DISTANCE_PLAYER)
                CalcEyePosition(playerPosV3);
            else
                GoEyeToPos(GetPos(_angleRnd, a, b), GetPos(_angleRnd, a1, b1), () => _angleRnd = Random.Range(0, STANDART_DELAY));


            // Each fade clears its own flag once it finishes. The code that sets these flags
            // always sets one to true and the other to false.
            if (_activateRedEye) RedEye(() => _activateRedEye = false);
            if (_activateNormalEye) NormalEye(() => _activateNormalEye = false);
        }

        /// <summary>
        /// Compares RGB with the given tolerance. Alpha is compared only when checkAlpha is true.
        /// </summary>
        private bool ColorEquals(Color color1, Color color2, float epsilon, bool checkAlpha = false)
        {
            var rDiff = Mathf.Abs(color1.r - color2.r);
            var gDiff = Mathf.Abs(color1.g - color2.g);
            var bDiff = Mathf.Abs(color1.b - color2.b);
            var aDiff = Mathf.Abs(color1.a - color2.a);


            if ((rDiff <= epsilon && gDiff <= epsilon && bDiff <= epsilon && !checkAlpha) || (rDiff <= epsilon && gDiff <= epsilon && bDiff <= epsilon && aDiff <= epsilon))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// If no player is in range for the weapon check, the trap resets and the hunger count is
        /// left unchanged. Otherwise the body is hidden after a delay of 20.
        /// </summary>
        public void InflictDamage()
        {
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            var playerOnRange = CheckVictimBetweenPlayerAndTrapAndInflictDamage();
            if (!playerOnRange)
            {
                Reset();
                return;
            }
            AddTimer(20, LaunchAnimation, true);

            if (_weapon.VictimsCount > 0)
            {
                // Adding the full threshold means one kill of any size satisfies the next hunger
                // check.
                victumCount += minVictumCount;

                ShowMessage("Very tasty");

                _activateRedEye = false;
                _activateNormalEye = true;
            }

            // Cleared so the next use counts only its own victims.
            _weapon.VictimsCount = 0;
        }

        private void LaunchAnimation()
        {
            if (_weapon.LastVictim != null) _weapon.LastVictim.BaseAiComp.HideBody();
        }

        /// <summary>
        /// Destructs this object and the dialog it created, then drops the child and sprite
        /// references. _tentacleList must already be filled when this runs.
        /// </summary>
        private void OnDestroy()
        {
            Destruct();
            _dialogController.Destruct();
            _scleraSP = null;
            _albumenSP = null;
            _albumen = null;
            _sclera = null;
            _pupil = null;
            _center = null;
            _tentacleList.Clear();
            _animActive = null;
        }
    }
}
