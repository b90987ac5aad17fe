/*
 * Wraps one spawned character: it instantiates the character's clip, gathers its parts into
 * NpcComps, and hooks per-frame callbacks into FrameCreator. On each fixed tick UpdateClipObject
 * runs timers, z-ordering, facing flip, status effects and signs. On each late update
 * UpdateFaceAngle keeps the Face sprite's rotation and the vision ray in step. Kill and Destruct
 * move the character into its dead and removed states and update game-wide controllers such as the
 * NPC counter, the police arrest state and player control. Init must run before anything that
 * reads the components; Destruct unregisters every callback that Init or ActivateBodySearch added.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Utilites.Debug;
using Assets.Scripts.Utilites.Math;
using Assets.Scripts.Weapons;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.Controllers.Game.TriggerController;
using Pathfinding;

namespace Assets.Scripts.Npc
{
    public class NpcBase
    {
        /// <summary>
        /// Members are passed to the animator by name through ToString(), so each member name must
        /// match a clip name in the animator library, and renaming one breaks the lookup for that
        /// animation.
        /// </summary>
        public enum AnimationTypeE
        {
            Stand,
            Dead,
            Dying,
            Dance,
            Walk,
            PickSomebody,
            PickedLoop,
            Attack,
            PointFinger,
            CoverWithBag,
            Arrest,
            PickingBody,
            BatonAttack,
            Talk,
            Squeeze,
            Show,
            Hide,
            LowerBody,
            SpecialWalk,
            Fight,
            LowKick,
            BendDown,
            BendUp,
            Kiss1,
            Kiss2,
            Kiss3,
            GetUp,
            Special,
            Attack2,
            Attack3,
            ExhaustedGetUp,
            ExhaustedGetDown,
            Walk2,
            StartEngine,
            Stand2
        }

        public NpcStatusData StatusData = new NpcStatusData();
        public NpcParamsData ParamsData = new NpcParamsData();
        public Weapon CurrWeapon = new Weapon(Weapon.WeaponTypeE.Fist, new Vector2());
        /// <summary>
        /// Holds every scene part this wrapper drives (clip, Face, animator, path script, emitters,
        /// anchors); Init fills it and Destruct releases it.
        /// </summary>
        private readonly NpcComps _npcCompsData = new NpcComps();
        public tk2dSprite Face
        {
            get { return _npcCompsData.Face; }
            set { _npcCompsData.Face = value;} 
        }
        /// <summary>
        /// Assigned from outside this class; UpdateFaceAngle, Kill and WakeNpc call into it without
        /// a null check, so it must be set before those run.
        /// </summary>
        public NpcBaseAi BaseAiComp;
        private int _instId;
        public GameObject SpawnedSource;
        public ObjectLogger NpcLogger;
        /// <summary>
        /// Counts fixed ticks since the last body search; SearchBodyIterated resets it to 0 once it
        /// passes 45.
        /// </summary>
        private int _bloodSpillCnt;
        public bool UpdateZcoords = true;
        private bool _isInit;
        /// <summary>
        /// When true, UpdateFaceAngle forces the Face back to the rotation captured at Init on
        /// every late update, so the sprite never turns with the clip.
        /// </summary>
        private bool _isFixedAngle = true;
        private int _bodySearchFilter;
        public List<StatusEffectData> StatusEffectsList = new List<StatusEffectData>();
        /// <summary>
        /// Keeps a copy of the clip name for log messages, so they still name the character after
        /// the clip is gone.
        /// </summary>
        public string NameCache = string.Empty;
        private TargetMono _currentTarget;
        private GameObject _dynamicTarget;
        private TargetMono _prevTarget;
        /// <summary>
        /// Face rotation captured once in Init and restored on every late update while the angle is
        /// fixed.
        /// </summary>
        private Quaternion _rotation;
        /// <summary>
        /// Localized once when the object is built and reused as the label for the score added when
        /// a cop is killed.
        /// </summary>
        private string _escapeString = Lang.Transl("Escape");
        private DialogController _dialogController;
        private NpcInventory _npcInventory;
        private ObjectLayout _objectLayoutComp;
        private SignController _signController = new SignController();

        /// <summary>
        /// Setup order matters: the clip is instantiated first and NpcComps is initialised from it
        /// before Face, SignAncor or AiPathScript are read. If instantiation yields null the method
        /// returns early and _isInit stays false, so SetPostion and SetName stay no-ops. The two
        /// frame callbacks registered here stay active until Destruct removes them.
        /// </summary>
        public void Init(GameObject npcClip)
        {
            _npcCompsData.Clip = npcClip.Instantiate();
            if (_npcCompsData.Clip == null)
            {
                Debug.Log("Npc clip is null");
                return;
            } 
            _instId = _npcCompsData.Clip.GetInstanceID();
            _npcCompsData.Init(this);
            _rotation = Face.transform.rotation; 
            FrameCreator.AddFixed(UpdateClipObject);
            FrameCreator.AddLateUpdate(UpdateFaceAngle);
            AddLog("Inited");
            // Records the sign anchor's starting local position so ResetSignPosition can undo any
            // ShiftSignPosition calls.
            _defaultSignPos = _npcCompsData.SignAncor.transform.localPosition; 
            SetName(_npcCompsData.Clip.name);
            _npcInventory = new NpcInventory(this);
            _signController.Init(this);
            InitDialogController();
            playerPointsController.Init(Face.gameObject);  
            NameCache = _npcCompsData.Clip.name;        
            _npcCompsData.AiPathScript.Init(this);
            _isInit = true;
            // Reuses an AlternativeAnimation already on the clip; otherwise it adds one and also
            // loads its default animation, which an existing component is not asked to do.
            npcBaseAlternativeAnimation = _npcCompsData.Clip.GetComponent<AlternativeAnimation>();
            if (npcBaseAlternativeAnimation != null)
            {
                npcBaseAlternativeAnimation.Init(this); 
            }
            else
            {
                npcBaseAlternativeAnimation = _npcCompsData.Clip.AddComponent<AlternativeAnimation>();
                npcBaseAlternativeAnimation.Init(this);
                npcBaseAlternativeAnimation.InitDefaultAnimation();
            }

            // Runs last because it reads the final clip name.
            DefineGender();
        }

        public int GetinstId()
        {
            return _instId;
        }

        public bool IsInit()
        {
            return _isInit;
        }

        public NpcComps GetNpcCompsData()
        {
            return _npcCompsData;
        }

        /// <summary>
        /// Late-update callback. It tries once to recover a missing Face from the clip's "Face"
        /// child, and relaunches the default behaviour whenever the behaviour tree or its external
        /// behaviour is missing. A carried character copies its carrier's Face rotation, with its
        /// own clip rotation zeroed. Otherwise, with a fixed angle, it restores the stored rotation
        /// and advances the vision ray; the ray is only updated on this branch.
        /// </summary>
        public void  UpdateFaceAngle()
        {
            if (_npcCompsData.Clip == null)
            {
                Debug.Log("Npc crashes: " + NameCache);
                return;
            }
            if (Face == null)
            {
                Face = _npcCompsData.Clip.GetChildByName("Face").GetComponent<tk2dSprite>(); 
            }
            if (Face == null)
            {
                Debug.Log("Npc crashes: " + NameCache);
                return;
            }

            if (BaseAiComp.BehaviourTree == null || BaseAiComp.BehaviourTree.ExternalBehavior == null)
            {
                BaseAiComp.LaunchDefaultBeh();
            }
            if (StatusData.CarryingNpc == null)
            {
                if (_isFixedAngle && Face != null)
                {
                    Face.transform.rotation = _rotation;
                    UpdateRayVisionTarget();
                }
            }
            else
            {
                _npcCompsData.Clip.transform.eulerAngles = Vector3.zero;
                Face.transform.rotation = StatusData.CarryingNpc.Face.transform.rotation;
            }
        }

        /// <summary>
        /// Removing before adding keeps a single registration, so calling this twice does not make
        /// the search run twice as often.
        /// </summary>
        public void ActivateBodySearch()
        {
            FrameCreator.RemoveFixed(SearchBodyIterated);
            FrameCreator.AddFixed(SearchBodyIterated);
        }

        /// <summary>
        /// With the counter starting at 0, the first BaseAiComp.SearchBody call comes on the 46th
        /// fixed tick and then every 46 ticks after that.
        /// </summary>
        void SearchBodyIterated()
        {
            _bodySearchFilter++;
            if (_bodySearchFilter > 45)
            {
                _bodySearchFilter = 0;
                if(BaseAiComp != null)
                {
                    BaseAiComp.SearchBody();                    
                }
            }
        }

        /// <summary>
        /// Timers added by AddTimer; UpdateClipObject advances every entry once per fixed tick.
        /// </summary>
        private List<TimerCustom> _timerList = new List<TimerCustom>(); 
        
        /// <summary>
        /// Fixed-tick callback. Timers are processed before the clip null check, so they keep
        /// counting even if the clip is missing.
        /// </summary>
        void UpdateClipObject()
        {
            for (int i = 0; i < _timerList.Count; i++)
            {
                _timerList[i].ProcessTimer();
            }

            if (_npcCompsData.Clip == null)
            {
                Debug.Log("Somehthing wrong with this guy: " + NameCache);
                return;
            }

            if (UpdateZcoords)
            {
                // FixZIndex derives a z value from the transform, and SetZ writes it back each
                // tick so draw order follows the character's position.
                float z = _npcCompsData.Clip.transform.FixZIndex();
                _npcCompsData.Clip.SetZ(z, false);
            }
            

            // A player the user is controlling is skipped here, so only the AI or a
            // non-controllable player is flipped from the clip rotation. Unity reports
            // eulerAngles.z in 0 to 360: z of 180 flips the sprite, while z of 45 or 300 leaves it
            // unflipped, and exactly 90 or 270 also counts as unflipped.
            if(!(StatusData.IsPlayer && GameController.Instance.PlayerCanControll))
            {

                if (_npcCompsData.Clip.transform.eulerAngles.z > 90)
                {
                    if (_npcCompsData.Clip.transform.eulerAngles.z < 270)
                    {
                        Flipped(true);
                    }
                    else
                    {
                        Flipped(false);
                    }
                }
                else
                {
                    Flipped(false);
                }
            }
            StatusEffectController.ProcessNpcEffect(this);
            _signController.DrawSigns();
        }

        /// <summary>
        /// Logging only happens when the global LogNpc flag is on and a logger is attached. Once
        /// the log holds more than 100 entries it is wiped and a "Cleared Log" marker is written
        /// before the new line.
        /// </summary>
        public void AddLog(string log)
        {
            if (EnterPointMainMenu.LogNpc && NpcLogger != null)
            {
                if (NpcLogger.GetLogCount() > 100)
                {
                    NpcLogger.ClearLog();
                    NpcLogger.AddLog("Cleared Log");
                }
                NpcLogger.AddLog(log);
            }
        }

        /// <summary>
        /// cnt is handed to TimerCustom.InitTimer; UpdateClipObject ticks the timer once per fixed
        /// update, so the count is in fixed ticks. For example, Kill uses 60 to delay the death
        /// message.
        /// </summary>
        public void AddTimer(int cnt, Action onComplete, bool closeIfStopped = true)
        {
            TimerCustom t = new TimerCustom();
            t.InitTimer(cnt, onComplete, closeIfStopped);
            _timerList.Add(t);
        }

        /// <summary>
        /// Detaches the callback from every timer in the list; the timers themselves stay in
        /// _timerList.
        /// </summary>
        public void RemoveTimerAction(Action onComplete)
        {
            foreach (TimerCustom t in _timerList)
            {
                t.RemoveCustomAction(onComplete); 
            }
        }

        public void DeleteTimers()
        {
            _timerList.Clear();
        }

        /// <summary>
        /// Only the flag is stored; the angle argument is not read.
        /// </summary>
        public void SetFixedAngle(int angle, bool fixangle)
        {
            _isFixedAngle = fixangle;

        }

        /// <summary>
        /// Mirrors the Face horizontally through its scale and keeps StatusData.IsFlipped in step,
        /// which StartSawFlaresEmmiter reads. Nothing happens when Face is null.
        /// </summary>
        public void Flipped(bool isFlipped)
        {
            if (Face == null)
            {
                return;
            }
            if (isFlipped)
            {
                Face.scale = new Vector3(-1, 1, 1);
                StatusData.IsFlipped = true;
            }
            else
            {
                Face.scale = new Vector3(1, 1, 1);
                StatusData.IsFlipped = false;
            }
        }

        /// <summary>
        /// Controller center saved by ResetControllerToZeroPos and restored by
        /// ResetControllerToDefaultPos.
        /// </summary>
        private Vector3 _defaultCharControllPos = Vector3.zero;
        private Vector3 _defaultSignPos = Vector3.zero;

        public void ShiftSignPosition(Vector3 shift)
        {
            // Shifts add up, so two calls with (0,5,0) move the anchor by 10; ResetSignPosition
            // returns it to the value saved in Init.
            _npcCompsData.SignAncor.transform.localPosition += shift;
        }

        public void ResetSignPosition()
        {
            _npcCompsData.SignAncor.transform.localPosition = _defaultSignPos;
        }

        /// <summary>
        /// Extra offset added to every GetReyCastPosition result; it is replaced, not accumulated,
        /// by ShiftRayCastCenter.
        /// </summary>
        private Vector3 _rayCastPosShift = Vector3.zero;

        public void ShiftRayCastCenter(Vector3 shift)
        {
            _rayCastPosShift = shift; 
        }

        /// <summary>
        /// Pair this with ResetControllerToDefaultPos. Calling it twice in a row saves the already
        /// zeroed center as the default, so the original offset is lost. It also clears the
        /// ray-cast shift and always returns true.
        /// </summary>
        public bool ResetControllerToZeroPos()
        {
            if (_npcCompsData.CharController != null)
            {
                _defaultCharControllPos = _npcCompsData.CharController.center;
                _npcCompsData.CharController.center = Vector3.zero;
                _rayCastPosShift = Vector3.zero;
            }
            return true;
        }

        /// <summary>
        /// Ray origin = clip position + controller center (when a controller exists) +
        /// _rayCastPosShift. For example, a clip at (100,50,0) with center (0,20,0) and no shift
        /// gives (100,70,0). Without a clip the result falls back to Vector3.one plus the shift.
        /// GetArea and UpdateSpecEffect use this point to look up the area.
        /// </summary>
        public Vector3 GetReyCastPosition()
        {
            if (_npcCompsData.CharController != null)
            {
                if (_npcCompsData.Clip != null)
                {
                    return _npcCompsData.Clip.transform.position + _npcCompsData.CharController.center + _rayCastPosShift;   
                }   
            }
            else
            {
                if (_npcCompsData.Clip != null)
                {
                    return _npcCompsData.Clip.transform.position + _rayCastPosShift; 
                }   
            }
            return Vector3.one + _rayCastPosShift; 
        }

        public void ActivateWinStar(bool state)
        {
            if (_npcCompsData.WinStar != null)
            {
                _npcCompsData.WinStar.SetActive(state);
            }
        }

        public void SetHighLight(bool state)
        {
            if (_npcCompsData.Highlight != null)
            {
                _npcCompsData.Highlight.SetActive(state);
            }
        }

        /// <summary>
        /// Restores the saved controller center and zeroes the clip's z rotation, which also makes
        /// UpdateClipObject unflip the sprite on its next tick. Always returns true.
        /// </summary>
        public bool ResetControllerToDefaultPos()
        {
            if (_npcCompsData.CharController != null)
            {
                _npcCompsData.CharController.center = _defaultCharControllPos;
                _npcCompsData.Clip.transform.rotation = Quaternion.Euler(_npcCompsData.Clip.transform.eulerAngles.x, _npcCompsData.Clip.transform.eulerAngles.y, 0); 
            }
            return true;
        }

        private AlternativeAnimation npcBaseAlternativeAnimation;
  
        /// <summary>
        /// If alternative animations are active and the current library has no clip with the
        /// requested name, the component switches back to the default type first, so the lookup
        /// below runs against that library. A name still missing after that is ignored silently.
        /// </summary>
        public void LaunchAnimation(AnimationTypeE animation)
        {
            if (GetNpcBaseAlternativeAnimation() != null)
            {
                if (GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation)
                {
                    if(_npcCompsData.AnimatorComp.GetClipByName(animation.ToString()) == null)
                    {
                        GetNpcBaseAlternativeAnimation().SwitchAnimationToType(AlternativeAnimation.AnimationTypeE.Default);
                    }
                }
            }
            
            if (_npcCompsData.AnimatorComp != null)
            {
                if (_npcCompsData.AnimatorComp.GetClipByName(animation.ToString()) != null)
                {
                    _npcCompsData.AnimatorComp.Play(animation.ToString());

                    // Walk playback speed follows movement speed: a path speed of 2 gives 22 fps.
                    if (_npcCompsData.AnimatorComp.IsPlaying("Walk"))
                    {
                        _npcCompsData.AnimatorComp.ClipFps = _npcCompsData.AiPathScript.Speed * 11;
                    }
                }   
            }
        }
    
        /// <summary>
        /// Run and Walk get a small random offset of 0.05 times a value from -3 to 3 chosen by
        /// BiasedRandom with the paired weights, so characters with the same base speed do not move
        /// in lockstep. Drawing 2 turns a base of 1.0 into 1.1. Other speed types use the table
        /// value unchanged.
        /// </summary>
        public void SetCurrSpeed(NpcParamsData.SpeedE speedType)
        {
            float val = ParamsData.GetSpeedByTid(speedType);

            if (speedType == NpcParamsData.SpeedE.Run || speedType == NpcParamsData.SpeedE.Walk)
            {
                val += 0.05f*MathHelper.BiasedRandom(new int[] {-3, -2, -1, 0, 1, 2, 3},
                    new int[] {20, 30, 45, 50, 45, 30, 20});
            }
            _npcCompsData.AiPathScript.Speed = val;
            _npcCompsData.AiPathScript.CurrSpeedType = speedType;
        }

        /// <summary>
        /// Does nothing unless the status check allows killing. Flags such as IsStuned,
        /// IsCallingCops and IsDrunkSleep are read for achievements, witness bookkeeping and the
        /// animation choice before they are cleared near the end, so those reads must stay above
        /// the resets. RemoveFromSpecList runs early, so the cop count checked later no longer
        /// includes this character.
        /// </summary>
        public void Kill()
        {
            if (
                NpcStatusDataController.CompareToStatus(this,
                    NpcStatusDataController.StatusE.CanBeKilled))
            {
                AddLog("NpcBase::Kill");
                BaseAiComp.StopAllChains(false);
                BehaviourController.StopBehavior(BaseAiComp.BehaviourTree);
                AudioController.Instance.PlayAudio(AudioController.Instance.S_NPCHIT,
                    AudioController.ChannelTypeE.Effects, false);
                AchievementController.Instance.ProcessAchievement(
                    SteamStatsAndAchievements.EClientGameState.KillWithoutAlarm);
                // A drunk-asleep character keeps its target reserved; everyone else releases it
                // here.
                if (!StatusData.IsDrunkSleep)
                {
                    TargetController.ReleaseTarget(this, GetCurrentTarget());
                }
                NpcController.RemoveFromSpecList(this);

                if (StatusData.IsStuned)
                {
                    // killing npc who is in taser stun
                    AchievementController.Instance.ProcessAchievement(
                        SteamStatsAndAchievements.EClientGameState.KillStuned);
                }

                if (StatusData.IsCallingCops)
                {
                    AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.KillCallingCop);
                }

                if (_npcCompsData.Clip.name.Contains("Thief"))
                {
                    AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.KillVegasThieves);
                }
                
                if (BaseAiComp.IsMerchant())
                {
                    BaseAiComp.RemoveInvisibleItemSpawner();
                }

                // Bodies this character had spotted are marked as no longer reported, since the
                // call to the police ends with this death.
                if (StatusData.IsCallingCops)
                {
                    StatusData.SpotedBodyList.ForEach(e =>
                        {
                            e.StatusData.IsReportedToCops = false;
                        });
                }
                
                // A stunned or sleeping character is already lying down, so it goes straight to
                // Dead, and only a stunned, non-static character leaves a blood trace. Clearing
                // AnimationCompleted stops an earlier completion handler from firing later.
                if (StatusData.IsStuned || StatusData.IsDrunkSleep)
                {
                    LaunchAnimation(AnimationTypeE.Dead);
                    if (!StatusData.IsStatic && !StatusData.IsDrunkSleep)
                    {
                        CreateBloodTrace();
                    }
                    _npcCompsData.AnimatorComp.AnimationCompleted = null;
                }
                else
                {
                    // When a Dying clip exists, Dead and the blood trace wait for it to finish,
                    // and the handler clears itself so it runs only once. Without that clip Dead
                    // plays at once and no blood trace is made on this path.
                    if (_npcCompsData.AnimatorComp.GetClipByName(AnimationTypeE.Dying.ToString()) != null)
                    {
                        LaunchAnimation(AnimationTypeE.Dying);

                        _npcCompsData.AnimatorComp.AnimationCompleted = (_, __) =>
                        {
                            LaunchAnimation(AnimationTypeE.Dead);
                            if (!StatusData.IsStatic && !StatusData.IsDrunkSleep)
                            {
                                CreateBloodTrace();
                            }
                            _npcCompsData.AnimatorComp.AnimationCompleted = null;
                        };   
                    }
                    else
                    {
                        LaunchAnimation(AnimationTypeE.Dead);
                    }
                }

                // The AffectedOnCounter flag makes sure the global NPC counter drops only once for
                // this character, whether Kill or Destruct reaches it first.
                if (ParamsData.GetAffectedOnCounter())
                {
                    NpcController.ChangeNpcCounter(-1);
                    ParamsData.SetAffectedOnCounter(false);
                }

                if (StatusData.IsPlayer)
                {
                    AddTimer(60, () => GameController.Instance.ShowMessage(GameController.ShowMessageE.Dead));
                    GameController.Instance.PlayerCanControll = false;
                    GameController.Instance.ActivateRedFlash();
                    AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Die);
                    AlienFXLightsController.Instance.PlayWinLight(); 
                } 


                StatusEffectsList.Clear();
                ShiftRayCastCenter(Vector3.zero);

                StatusData.CanSearchBodies = false;
                StatusData.IsDead = true;
                _npcCompsData.AiPathScript.enabled = false;
                _npcCompsData.SeekerScript.enabled = false;
                StatusData.IsStunable = false;
                StatusData.IsStuned = false;
                StatusData.IsCallingCops = false;
                StatusData.IsHandcuffs = false;
                StatusData.IsAlerted = false;
                StatusData.IsMassacreMode = false;

                // Killing a cop adds escape score and fires the "kill_cop" trigger. If it was
                // carrying someone, it drops them, and a carried player also gets the death
                // message.
                if (StatusData.IsCop)
                {
                    GameController.Instance.AddScoreEscape(200, _escapeString);
                    TriggerController.Instance.ProcessTriggerListener("kill_cop", string.Empty, 1);
                    AchievementController.Instance.ProcessAchievement(
                        SteamStatsAndAchievements.EClientGameState.EscapeFromCop);
                    if (StatusData.CarriedBody != null)
                    {
                        if (StatusData.CarriedBody.StatusData.IsPlayer)
                        {
                            GameController.Instance.ShowMessage(GameController.ShowMessageE.Dead);
                        }
                        BaseAiComp.DropCarriedBody();
                    }

                    // The arrest target is freed only when no one is calling the police and no
                    // cops remain in the list, which no longer includes this cop.
                    if (GameController.Instance.PoliceArrestNpc != null)
                    {
                        if (!NpcController.IsSomeoneCallingCops())
                        {
                            if (NpcController.GetSpecList(NpcAiController.NpcAiTypeE.Cop).Count <= 0)
                            {
                                GameController.Instance.PoliceArrestNpc.StatusData.IsHandcuffs = false;
                                GameController.Instance.PoliceArrestNpc = null;
                            }
                        }
                    }

                    // Gives control back to a player who is neither dead nor stunned, for example
                    // one the cop had taken control from.
                    if (!NpcController.GetPlayer().StatusData.IsDead
                        && !NpcController.GetPlayer().StatusData.IsStuned
                        && !GameController.Instance.PlayerCanControll)
                    {
                        GameController.Instance.PlayerCanControll = true;
                    }
                }
                
                FrameCreator.RemoveFixed(SearchBodyIterated);

                if (StatusData.IsDisintigratable)
                {
                    // Removal is scheduled 200 to 350 fixed ticks later and runs through
                    // Disintegrate.
                    AddTimer((int)Random.Range(200, 350), Disintegrate);
                }

                if (_npcCompsData.RayToDeadBody != null)
                {
                    _npcCompsData.RayToDeadBody.gameObject.SetActive(false);
                }
                SetHighLight(false);
                _npcCompsData.SwimmingPoolWater.gameObject.SetActive(false);
                _dialogController.Destruct();
            }
        }

        /// <summary>
        /// Without a blood-smash emitter the character is destroyed at once. Otherwise the emitter
        /// plays from y = -30; the sprite is hidden when emission stops, and the character is
        /// destroyed once its particles are cleared.
        /// </summary>
        private void Disintegrate()
        {
            if (_npcCompsData.BloodSmashEmmiter == null)
            {
                NpcController.DestructNpc(this);
                return;
            }

			_npcCompsData.BloodSmashEmmiter.PlayEmitter();
			_npcCompsData.BloodSmashEmmiter.gameObject.SetY(-30);
            _npcCompsData.BloodSmashEmmiter.OnClearParticlesAction = () =>
            {
	            NpcController.DestructNpc(this);
            };
            _npcCompsData.BloodSmashEmmiter.OnStopAction = () =>
            {
                Face.renderer.enabled = false;
            };
        }
        
        public void StartBloodSpillCounter()
        {
            _npcCompsData.BloodSpillEmmiter.PlayEmitter(); 
        }

        public void StartBloodSmashEmmiter()
        {
            if (_npcCompsData.BloodSmashEmmiter != null)
            {
                _npcCompsData.BloodSmashEmmiter.PlayEmitter();
            }
        }

        public void StartSawSmokeEmmiter(bool state)
        {
            if (_npcCompsData.SawSmokeEmmiter == null)
            {
                return;
            }
            if (state)
            {
                _npcCompsData.SawSmokeEmmiter.PlayEmitter();
            }
            else
            {
                _npcCompsData.SawSmokeEmmiter.StopEmitter();
            }
        }

        public void StartSawFlaresEmmiter(bool state)
        {
            if (_npcCompsData.SawFlaresEmmiter == null)
            {
                return;
            }
            // The emitters are re-aligned to the current facing before they start or stop, so
            // flares appear on the side the sprite faces.
            FlipChainSawEmmiters(StatusData.IsFlipped); 

            if (state)
            {
                _npcCompsData.SawFlaresEmmiter.PlayEmitter();
            }
            else
            {
                _npcCompsData.SawFlaresEmmiter.StopEmitter();
            }
        }

        /// <summary>
        /// Mirrors both saw emitters' parameters and places the flare emitter at x = 20 when
        /// flipped and x = -20 otherwise.
        /// </summary>
        private void FlipChainSawEmmiters(bool flipped)
        {
            _npcCompsData.SawFlaresEmmiter.FlipParams(flipped);
            _npcCompsData.SawSmokeEmmiter.FlipParams(flipped);
            if (flipped)
            {
                _npcCompsData.SawFlaresEmmiter.gameObject.SetX(20);
            }
            else
            {
                _npcCompsData.SawFlaresEmmiter.gameObject.SetX(-20);
            }
        }



        private void SpillBloodCheck()
        {
        }

        public void StopBloodSpillCounter()
        {
            _npcCompsData.BloodSpillEmmiter.StopEmitter(); 
            RemoveTimerAction(SpillBloodCheck);
        }
        
        /// <summary>
        /// Places the blood spot along the clip's local right axis: with right.x = 1 and a random
        /// -12 it lands at x = -12, and with the clip turned 180 degrees (right.x = -1) at x = 12.
        /// The y and z positions are kept.
        /// </summary>
        public void CreateBloodTrace()
        {
			if (_npcCompsData.BloodSpotEmmiter != null)
			{
                _npcCompsData.BloodSpotEmmiter.transform.localPosition =  new Vector3(_npcCompsData.Clip.transform.right.x * Random.Range(-10f, -15f)  , _npcCompsData.BloodSpotEmmiter.transform.localPosition.y, _npcCompsData.BloodSpotEmmiter.transform.localPosition.z); 
                _npcCompsData.BloodSpotEmmiter.PlayEmitter();
			}
        }

        public void SetNpcFixedAngle(int angle, bool fixangle)
        {
            SetFixedAngle(angle, fixangle);
        }

        /// <summary>
        /// Ignored until Init has finished.
        /// </summary>
        public void SetPostion(Vector3 position)
        {
            if (!_isInit)
            {
                return;
            }
            _npcCompsData.Clip.transform.position = position;
        }

        /// <summary>
        /// Ignored until Init has finished, so the clip name only changes after setup.
        /// </summary>
        public void SetName(string name)
        {
            if (!_isInit)
            {
                return;
            }
            _npcCompsData.Clip.name = name;
        }
        
        public TargetMono GetCurrentTarget()
        {
            return _currentTarget;
        }

        public void OccupyCurrentTarget()
        {
            if (_currentTarget != null)
            {
                _currentTarget.Occupied = true;
            }
        }

        public TargetMono GetPrevTarget()
        {
            return _prevTarget;
        }

        public void SetPrevTarget(TargetMono target)
        {
            _prevTarget = target;
        }
        
        /// <summary>
        /// Does nothing when no dynamic target is set. The old path data is released before a new
        /// target and path search start, and the completion callback is attached after the search
        /// is requested.
        /// </summary>
        public void GoToDynamicTarget(Action onPathcomplete,bool chaseTarget)
        {
            if (_dynamicTarget != null)
            {
                AddLog("GoToDynamicTarget");
                _npcCompsData.AiPathScript.ReleasePathData();
                _npcCompsData.AiPathScript.SetTarget(_dynamicTarget.transform,chaseTarget);
                _npcCompsData.AiPathScript.SearchPath(_dynamicTarget.transform);
                _npcCompsData.AiPathScript.OnPathCompleteAction = onPathcomplete;    
            }
        }

        /// <summary>
        /// Both null counts as equal. A new target with no previous one counts as different;
        /// otherwise the two targets are compared by reference.
        /// </summary>
        public bool NewTargetEgualPrevious()
        {
            if (_prevTarget == null && _currentTarget != null)
            {
                return false;
            }
            return _currentTarget == _prevTarget;
        }

        /// <summary>
        /// Null is ignored, so this cannot clear the dynamic target once one is set.
        /// </summary>
        public void SetDynamicTarget(GameObject obj)
        {
            if(obj != null)
            {
                AddLog("SetPathTarget: " + obj.gameObject.transform.GetInstanceID());
                _dynamicTarget = obj;
            }
            
        }

        public GameObject GetDynamicTarget()
        {
            return _dynamicTarget; 
        }

        /// <summary>
        /// The current target always moves into _prevTarget, even when the new target is null;
        /// NewTargetEgualPrevious compares the two afterwards.
        /// </summary>
        public void SetPathTarget(TargetMono target)
        {
            if (target != null)
            {
                AddLog("SetPathTarget: " + target.gameObject.transform.GetInstanceID());
            }
            _prevTarget = _currentTarget;
            _currentTarget = target;
        }

        /// <summary>
        /// Loads the dialog prefab from Resources, links it with the Face object using SetParent
        /// with worldPositionStays true, then places it at z = -4.5 and y = 45 with unit scale.
        /// Kill and Destruct both call Destruct on this dialog.
        /// </summary>
        private void InitDialogController()
        {
            _dialogController = "Gui/Dialog".LoadFromResources().GetComponent<DialogController>();
            _dialogController.Init();
            Face.gameObject.SetParent(_dialogController.gameObject, true);
            _dialogController.gameObject.SetZ(-4.5f);
            _dialogController.gameObject.SetY(45);
            _dialogController.transform.localScale = Vector3.one;
        }

        public void ShowNpcSpot()
        {
            _npcCompsData.NpcSpot.gameObject.SetActive(true); 
        }
        public void HideNpcSpot()
        {
            _npcCompsData.NpcSpot.gameObject.SetActive(false);  
        }

        /// <summary>
        /// Vision-ray state: whether the ray is showing, how many late updates it has been drawn,
        /// and the object it points at.
        /// </summary>
        private bool _showVisionRay;
        private int _rayVisionCnt;
        private GameObject _rayVisionTarget;

        /// <summary>
        /// A null target is ignored. Otherwise the counter restarts, so calling this again keeps
        /// the ray visible for another full period.
        /// </summary>
        public void ShowVisionRayToTarget(GameObject targetVector)
        {
            if(targetVector == null)
            {
                return;
            }
            _rayVisionCnt = 0;
            _rayVisionTarget = targetVector;
            _showVisionRay = true;

            if (_npcCompsData.RayToDeadBody != null)
            {
                _npcCompsData.RayToDeadBody.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Aims 25 units above the target's position and stretches the ray from the sign anchor to
        /// that point: anchor (0,0) and target (30,15) aim at (30,40), giving length 50. The
        /// counter rises after each draw, so the ray is shown for 31 updates and then hidden.
        /// </summary>
        private void UpdateRayVisionTarget()
        {
            if (!_showVisionRay || _rayVisionTarget == null)
            {
                return;
            }
            Vector2 target = new Vector2(_rayVisionTarget.transform.position.x, _rayVisionTarget.transform.position.y + 25);
            float dis = Vector2.Distance(_npcCompsData.SignAncor.transform.position, target);
            if (_npcCompsData.RayToDeadBody != null)
            {
                _npcCompsData.RayToDeadBody.dimensions = new Vector2(dis, 1);
                _npcCompsData.RayToDeadBody.transform.rotation = GOManager.FaceObject(_npcCompsData.SignAncor.transform.position, target, GOManager.FacingDirection.RIGHT);
            }
            _rayVisionCnt++;
            if(_rayVisionCnt > 30)
            {
                _showVisionRay = false;
                if (_npcCompsData.RayToDeadBody != null)
                {
                    _npcCompsData.RayToDeadBody.gameObject.SetActive(false);
                }
            }
        }

        public void SetPlayer()
        {
            StatusData.IsPlayer = true;
            _npcCompsData.NpcSpot.color = new Color32(144, 144, 144, 125);
            ShowNpcSpot();
        }

        /// <summary>
        /// Stunning also stops any police call and, for the player, takes control away.
        /// UpdateSpecEffect then decides whether the stunned body is drowning.
        /// </summary>
        public void StunNpc()
        {
            StatusData.IsStuned = true;
            StatusData.IsCallingCops = false;
            SetHighLight(false);
            if (StatusData.IsPlayer)
            {
                GameController.Instance.PlayerCanControll = false;
            }

            AddLog("StunNpc" + StatusData.IsStuned);
            UpdateSpecEffect();
        }

        /// <summary>
        /// Has no effect on an arrested character. Speed is reset to the normal value, because
        /// earlier speed changes are not undone elsewhere. The player regains control, while an AI
        /// character restarts its default behaviour.
        /// </summary>
        public void WakeNpc()
        {
            if (StatusData.IsArrested )
            {
                return;
            }
            _npcCompsData.AiPathScript.Speed = ParamsData.GetNormalSpeed();
            LaunchAnimation(AnimationTypeE.Stand);
            StatusData.IsStuned = false;
            StatusData.IsAlerted = false;
            if (StatusData.IsPlayer)
            {
                GameController.Instance.PlayerCanControll = true;
            }
            else
            {
                BaseAiComp.LaunchDefaultBeh();
            }
            AddLog("WakeNpc" + StatusData.IsStuned);
        }

        public NpcInventory GetInventory()
        {
            return _npcInventory;
        }

        public bool GetUnderSurveillance()
        {
            return StatusData.UnderSurveillance;
        }

        public DialogController GetDialogController()
        {
            return _dialogController;
        }

        public AreaManager.Areas GetArea()
        {
            return AreaManager.GetObjectArea(GetReyCastPosition());
        }
        /// <summary>
        /// Unregisters all three frame callbacks before anything is torn down. Child NPCs and
        /// objects found under Face are destroyed while Face is still set. The clip is destroyed
        /// before the component data is released.
        /// </summary>
        public void Destruct()
        {
            FrameCreator.RemoveFixed(UpdateClipObject); 
            FrameCreator.RemoveFixed(SearchBodyIterated);
            FrameCreator.RemoveLateUpdate(UpdateFaceAngle);
            NpcController.RemoveFromSpecList(this);

            if (ParamsData.GetAffectedOnCounter())
            {
                NpcController.ChangeNpcCounter(-1);
                ParamsData.SetAffectedOnCounter(false);
            }
            if (Face != null)
            {
                var childs = Face.GetComponentsInChildren<NpcBaseAi>();
                foreach (NpcBaseAi c in childs)
                {
                    NpcController.DestructNpc(c.Npc);
                }  
                var uobjects = Face.GetComponentsInChildren<UObjectBase>();
                foreach (UObjectBase c in uobjects)
                {
                    UObjectsController.DestructUObject(c);
                }
            }
            // When a cop holding the player under arrest is removed, the chase difficulty rises.
            // For the Ninja player type, the player is also taken off the investigation list and
            // unmarked as reported.
            if (StatusData.IsCop)
            {
                if (GameController.Instance.PoliceArrestNpc != null && GameController.Instance.PoliceArrestNpc.StatusData.IsPlayer)
                {                
                    NpcController.IncreaseCopChaseDifficulty();
                    if (NpcController.GetPlayer().StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Ninja))
                    {
                        GameController.Instance.GetInvestigationBodyList().Remove(NpcController.GetPlayer());
                        NpcController.GetPlayer().StatusData.IsReportedToCops = false; 
                    }
                }
                GameController.Instance.NullPoliceArrestNpc();
            }
            if (StatusData.IsPlayer && StatusData.IsDead)
            {
                GameController.Instance.ShowMessage(GameController.ShowMessageE.Dead); 
            }
            if (StatusData.IsPlayer && StatusData.IsArrested)
            {
                GameController.Instance.ShowMessage(GameController.ShowMessageE.Busted);
            }
            Face = null;
            StatusData.CarriedBody = null;
            if(BaseAiComp != null)
            {
                BaseAiComp.Destruct(); 
            }
            BaseAiComp = null;

            if(_npcInventory != null)
            {
                _npcInventory.Clear(); 
            }
            if (_dialogController != null)
            {
                _dialogController.Destruct();
            }

            UnityEngine.Object.Destroy(_npcCompsData.Clip);

            _npcCompsData.Destruct();
        }

        /// <summary>
        /// Clears alert, police-call, sleep, stun and love states and the ray-cast shift. Dead,
        /// arrested and handcuffed flags are left as they are.
        /// </summary>
        public void ResetToDefaultStatusParams()
        {
            ShiftRayCastCenter(Vector3.zero);
            StatusData.IsAlerted = false;
            StatusData.IsCallingCops = false;
            StatusData.IsDrunkSleep = false;
            StatusData.IsStuned = false;
            StatusData.InLove = false;
            StatusData.CanReactToDance = true;
            StatusData.CanReactToDance = true;
        }

        private PlayerPointsController playerPointsController = new PlayerPointsController(); 

        /// <summary>
        /// Points are not shown for a dead or arrested character; combo points below skip this
        /// check.
        /// </summary>
        public void ShowPoints(int points, string text)
        {
            if (StatusData.IsDead || StatusData.IsArrested)
            {
                return;
            }
            playerPointsController.AddPointsToLine(points, text, PlayerPoints.PointsTypeE.regular);
        }

        public void ShowComboPoints(int points, string text)
        {
            playerPointsController.AddPointsToLine(points, text, PlayerPoints.PointsTypeE.combo);
        }

        /// <summary>
        /// Hides the body and links the clip with a new vertical road blood-trace sprite placed at
        /// z = 2; the horizontal variant below does the same with the other sprite.
        /// </summary>
        public void ShowVerticalRoadBloodTraceAndHideBody()
        {
            BaseAiComp.HideBody();
            var trace = UnityEngine.Object.Instantiate(NpcCompsFarm.Instance.BoodtraceVertical) as tk2dBaseSprite;
            _npcCompsData.Clip.SetParent(trace.gameObject, true);
            trace.gameObject.SetZ(2);
        }

        public void ShowHorizontalRoadBloodTraceAndHideBody()
        {
            BaseAiComp.HideBody();    
            var trace = UnityEngine.Object.Instantiate(NpcCompsFarm.Instance.BoodtraceHorizontal) as tk2dBaseSprite;
            _npcCompsData.Clip.SetParent(trace.gameObject, true);
            trace.gameObject.SetZ(2);     
        }

        /// <summary>
        /// After the swap, LaunchAnimation looks clip names up in the special library.
        /// </summary>
        public void ChangeAnimation()
        {
            _npcCompsData.AnimatorComp.Library = _npcCompsData.SpecialAnimation;   
        }
        
        /// <summary>
        /// Uses the area at the ray-cast point. In water the pool-water overlay is shown, and a
        /// player gets a looping water-walk sound placed at the clip. A character that is not being
        /// carried but is asleep, stunned or dead loses the overlay, receives a single Drown
        /// effect, and has IsDrowing set to whether it is in water. The call then repeats for any
        /// body this character carries.
        /// </summary>
        public void UpdateSpecEffect()
        {
            AreaManager.Areas area = AreaManager.GetObjectArea(GetReyCastPosition());
            AddLog("UpdateSpecEffect");
            var isInWater = area.IsWater();
            if (isInWater)
            {     
                _npcCompsData.SwimmingPoolWater.gameObject.SetActive(true);
                if (StatusData.IsPlayer)
                {
                    AudioController.Instance.PlayAudio(AudioController.Instance.S_WALK_WATER, AudioController.ChannelTypeE.Effects, true);
                    AudioController.Instance.SetSoundProps(AudioController.Instance.S_WALK_WATER, _npcCompsData.Clip.transform.position, 100f, 50f, _npcCompsData.Clip);
                }
            }
            else
            {
                if (StatusData.IsPlayer)
                {
                    AudioController.Instance.StopAudio(AudioController.Instance.S_WALK_WATER); 
                }
                _npcCompsData.SwimmingPoolWater.gameObject.SetActive(false);
            }
            if (StatusData.CarryingNpc == null)
            {
                if (StatusData.IsDrunkSleep || StatusData.IsStuned || StatusData.IsDead)
                {                    
                    _npcCompsData.SwimmingPoolWater.gameObject.SetActive(false);
                    StatusEffectData data = new StatusEffectData(this, StatusEffectData.EffectTidE.Drown);
                    StatusEffectController.AddUnique(this, data);
                    if (isInWater)
                    {
                        StatusData.IsDrowing = true;
                    }
                    else
                    {
                        StatusData.IsDrowing = false;
                    }
                } 
            }
            
            if (StatusData.CarriedBody != null)
            {
                StatusData.CarriedBody.UpdateSpecEffect();
            }
        }

        public AlternativeAnimation GetNpcBaseAlternativeAnimation()
        {
            return npcBaseAlternativeAnimation;
        }

        /// <summary>
        /// A null or empty prefix matches every name, so an empty entry in a name list matches
        /// every character.
        /// </summary>
        public bool ClipNameStartsWith(string namePart)
        {
            if (namePart == null || namePart.Length == 0) return true;

            return _npcCompsData.Clip.name.StartsWith(namePart);
        }

        /// <summary>
        /// Female prefixes are checked before creature prefixes, and the first match wins; a name
        /// matching neither list is male.
        /// </summary>
        private void DefineGender()
        {
            foreach (string s in StatusData.FemaleList)
            {
                if (ClipNameStartsWith(s))
                {
                    StatusData.Gender = NpcStatusData.GenderE.Female;
                    AddLog(StatusData.Gender.ToString());
                    return;
                }
            }

            foreach (string s in StatusData.Creature)
            {
                if (ClipNameStartsWith(s))
                {
                    StatusData.Gender = NpcStatusData.GenderE.Creature;
                    AddLog(StatusData.Gender.ToString());
                    return;
                }
            }

            StatusData.Gender = NpcStatusData.GenderE.Male;
            AddLog(StatusData.Gender.ToString());
        }

        /// <summary>
        /// One random roll d20 in 0 to 1 decides the scream. Below 0.2 there is no scream (a single
        /// empty string). Above 0.6 the first sound set is used, otherwise the second: 0.45 gives a
        /// male S_MAN_SCREAM_15. Creatures always get the empty-string array.
        /// </summary>
        public string[] GetWitnessScream()
        {
            string[] scream = new[] {string.Empty};
            float d20 = Random.Range(0f, 1f);
            if (d20 < 0.2)
            {
                return scream;
            }

            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    scream = d20 > 0.6 ? AudioController.Instance.S_MAN_SCREAM_11 : AudioController.Instance.S_MAN_SCREAM_15;
                    break;

                case NpcStatusData.GenderE.Female:
                    scream = d20 > 0.6 ? AudioController.Instance.S_WOMAN_SCREAM_1 : AudioController.Instance.S_WOMAN_SCREAM_3;
                    break;
            }
            return scream;
        }

        /// <summary>
        /// Male and female characters get their victim scream; creatures get a single empty string.
        /// The burning and falling variants below follow the same rule.
        /// </summary>
        public string[] GetVictimScream()
        {
            string[] scream = new[] { string.Empty };
            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    scream = AudioController.Instance.S_MAN_SCREAM_2;
                    break;

                case NpcStatusData.GenderE.Female:
                    scream = AudioController.Instance.S_WOMAN_SCREAM_5;
                    break;
            }
            return scream;
        }

        public string[] GetBurningVictimScream()
        {
            string[] scream = new[] { string.Empty };
            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    scream = AudioController.Instance.S_BURNING_MAN;
                    break;

                case NpcStatusData.GenderE.Female:
                    scream = AudioController.Instance.S_BURNING_WOMAN;
                    break;
            }
            return scream;
        }

        public string[] GetFallingVictimScream()
        {
            string[] scream = new[] { string.Empty };
            switch (StatusData.Gender)
            {
                case NpcStatusData.GenderE.Male:
                    scream = AudioController.Instance.S_MAN_FALL;
                    break;

                case NpcStatusData.GenderE.Female:
                    scream = AudioController.Instance.S_WOMAN_FALL;
                    break;
            }
            return scream;
        }
    }
}
