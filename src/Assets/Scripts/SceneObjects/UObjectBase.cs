/*
 * Base behaviour for interactive scene objects. It binds to a clip's named child states
 * (TriggerPivot, Normal, HighLight, Active, Used), keeps the highlight and sign widgets in step
 * with the public IsPlayerInRange flag, and counts uses against a limit. Init must run first: it
 * caches the children, loads the sign prefabs and registers SearchPlayerInRange with FrameCreator,
 * which then runs it every normal frame. Subclasses fill the protected action lists and call the
 * search, timer, victim, NPC-group and road-kill helpers, and timers tick in FixedUpdate. Destruct
 * clears the lists, unregisters the per-frame callback and destroys the clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.LevelManagement;
using UnityEngine;
using Random = UnityEngine.Random;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;
using ItemTemplate = Assets.Scripts.Item.ItemTemplate;
using StatusEffectData = Assets.Scripts.Controllers.Npc.StatusEffectData;
using BehaviourController = Assets.Scripts.Npc.BehaviourController;

namespace Assets.Scripts.SceneObjects {
    public class UObjectBase : MonoBehaviour {
        protected const int STANDART_DELAY = 360;

        /// <summary>
        /// Spawner record for this object. UpdateSpawnerInfo and SetZDepthMod write into it without
        /// a null check, so SetSpawnerData must have been called before either of them.
        /// </summary>
        private UObjectSpawnerData _uObjSpawnerData;
        public GameObject Clip;
        public tk2dBaseSprite Face;
        public bool IsDoor;
        protected int RefreshRateSearch = 10;
        /// <summary>
        /// State children are looked up by name in Init and stay null when the clip lacks them.
        /// Most code checks for null, but HighlightState, NormalState and the HideNormalInHighlight
        /// branches need the child to exist.
        /// </summary>
        protected GameObject Normal;
        protected GameObject HighLight;
        protected GameObject Active;
        protected GameObject Used;
        protected GameObject TriggerPivot;
        private bool _inPlayerZone;
        /// <summary>
        /// Sphere radius, in world units, used by the three SearchAny*InRange methods.
        /// </summary>
        public float ActivationRadius = 50;
        public bool DynamicZ;
        /// <summary>
        /// Read every frame by SearchPlayerInRange and by HideUObjTypeSign. Nothing in this class
        /// assigns it.
        /// </summary>
        public bool IsPlayerInRange;
        protected BoxCollider BoxcolliderComp;
        private bool _isInit;
        private bool _isLocked;
        private bool _isLimitUsable;
        /// <summary>
        /// When true, SearchPlayerInRange still fires the found and no-player actions but never
        /// shows or hides the highlight.
        /// </summary>
        public bool IsTrigger;
        /// <summary>
        /// Use increments _limitCurr and sets IsUsed once the count reaches this limit. The default
        /// of 1 means the first Use finishes the object, and Reset sets the count back to zero.
        /// </summary>
        private int _limitUse = 1;
        protected bool RequiredItem;
        private int _limitCurr;
        public bool RequireBodyToUse;
        protected ItemTemplate.ItemTidE requiredItemTid;
        private GameObject requiredItemGO;
        private GameObject requiredItemHighLight;
        private GameObject _uObjSign;
        private GameObject _uObjSignLocked;
        private GameObject _uObjTypeSign;
        private tk2dSpriteAnimator _uObjTypeSignAnimation;
        private tk2dSpriteAnimator _uObjSignAnimation;
        protected tk2dSpriteAnimator animationHighLight;
        protected tk2dSpriteAnimator animationNormal;
        private tk2dTextMesh _uObjSignText;
        public int SuspicionsValueAdd = 30;
        public string Tag = string.Empty;
        private bool reqItemHighlighted;
        /// <summary>
        /// The fade currently driving the required-item blink. Each fade callback compares itself
        /// against this field, so replacing it or nulling it stops the older chain.
        /// </summary>
        private Alpha _reqItemAlpha;
        private GameObject _signAnchor;
        protected ItemTemplate.ItemTidE spawnedItem;
        protected bool itemSpawner;
        protected bool controlledRemotely;
        protected tk2dSpriteAnimator Star;
        /// <summary>
        /// Set only when SetUObjTypeAnimation finds the requested clip. ShowUObjTypeSign needs it
        /// before it will show the type sign.
        /// </summary>
        private bool showUObjTypeSign;
        /// <summary>
        /// While set, HideUObjTypeSign leaves the type sign visible even after the player leaves
        /// range.
        /// </summary>
        private bool showForcedUObjTypeSign;
        protected bool stopNormalAnim;

        public bool HideNormalInHighlight { get; set; }

        /// <summary>
        /// Damage source shared by the victim checks and the kill-score callbacks. Subclasses tune
        /// it through SetWeaponRadius, SetWeaponSound and the SetScoreOnKill methods.
        /// </summary>
        protected Weapon _weapon = new Weapon(Weapon.WeaponTypeE.TreeFall, new Vector2());

        /// <summary>
        /// Guards ShowHighlight and HideHighLight, so each one does its work only on an actual
        /// change of state, even though both are reached every frame.
        /// </summary>
        public bool IsHighlighted { get; private set; }
        public bool IsUsed { get; private set; }
        /// <summary>
        /// Layer mask passed to Physics.OverlapSphere by the three SearchAny*InRange methods.
        /// </summary>
        protected int SearchMask = 2560;
        /// <summary>
        /// Ticked once per physics step by FixedUpdate. Timers are never removed one at a time;
        /// they are only cleared all together.
        /// </summary>
        private List<TimerCustom> _timerList = new List<TimerCustom>();
        /// <summary>
        /// Instance IDs of NPC clips that the dead, live and zombie searches skip.
        /// </summary>
        protected List<int> ObjectIdMask = new List<int>();

        /// <summary>
        /// SearchPlayerInRange runs every action in either OnFoundPlayerList or OnNoPlayerList on
        /// every frame, not only when the state changes, so these actions must tolerate being
        /// repeated.
        /// </summary>
        protected List<Action> OnFoundPlayerList = new List<Action>();
        protected List<Action> OnNoPlayerList = new List<Action>();
        /// <summary>
        /// The dead search fires these lists. The live and zombie searches share the
        /// OnLiveNearbyList and OnNoLiveNearbyList pair.
        /// </summary>
        protected List<Action> OnDeadNearbyList = new List<Action>();
        protected List<Action> OnNoDeadNearbyList = new List<Action>();
        protected List<Action> OnLiveNearbyList = new List<Action>();
        protected List<Action> OnNoLiveNearbyList = new List<Action>();

        /// <summary>
        /// Runs the action when it is not null. The method is virtual, so subclasses can wrap or
        /// replace the call.
        /// </summary>
        public virtual void EventCustom(Action act) {
            if (act != null) {
                act();
            }
        }

        /// <summary>
        /// In this class the task executor is only cleaned and destructed, inside Destruct.
        /// </summary>
        private TaskExecutor _taskManager = new TaskExecutor();
        /// <summary>
        /// The default "USE" is stored as is. Only values assigned through the StatusBarText
        /// property are translated and upper-cased.
        /// </summary>
        private string statusBarText = "USE";
        private string useText = "USE";
        protected bool syncAnimHighLight = true;

        /// <summary>
        /// Stays as two empty strings until SetUseActiveSound replaces it with a sound array read
        /// from AudioController.
        /// </summary>
        protected string[] useActiveSound = {string.Empty, string.Empty};

        /// <summary>
        /// Behaviour kind held in aiType. Nothing in this class branches on it.
        /// </summary>
        public enum ObjectAiTypeE {
            GasTrap,
            Newspaper,
            Tree,
            PoliceCar,
            DoorsNormal,
            TreeTrap,
            BedCover,
            Telephone,
            PsychoTrigger,
            BookshelfTrap,
            FireExTrap,
            ElectricBoxTrap,
            Window,
            ItemSpawner,
            Refrigerator,
            Hatchway,
            HideBody,
            Blood,
            FireBarrelTrap,
            CarHorisontal,
            CarVertical,
            BombWithRemoteControll,
            Summoner,
            InflictDamageTimer,
            KillAndHideBodyAfterFall,
            DoorWithCollider,
            FireBBQ,
            AnimatedObject,
            InflictDamageInstant,
            RunRoofKonga,
            SwimmingPoolEnter,
            RoofFan,
            RoofBreach,
            RoofBungalow,
            RoofBreakRope,
            HorseTrap,
            ToiletTrap,
            LogsTrap,
            PoisonedFood,
            SawTrap,
            TowerTrap,
            FireTent,
            DoorWithColiderLocked,
            Campfire,
            Motorcycle,
            Disable,
            VegasLamborgini,
            VegasLamborginiBow,
            VegasWindow,
            FrightenFire,
            SmokeGranade,
            StrunningBomb,
            LawnMower,
            Wire,
            Panda,
            Bull,
            Water,
            BortBreach,
            SwimmingPoolPipeEnter,
            NeonFloor,
            Trap,
            PoisonInjection,
            SharkAttack,
            TutorialArrow,
            SpotLightLeft,
            SpotLightRight,
            OutsideVehicleLeftToRight,
            OutsideVehicleRightToLeft,
            RoomFire,
            Tornado,
            Sharknado,
            Shotgun,
            AcidSmokeTrap,
            HalloweenTorture,
            DoorBus,
            NinjaSmokeGrenade,
            WoodmanSaw,
            BillBoard,
            Fume,
            Escalator,
            Knight,
            YachtWindowsLights,
            PartyBusEnvironment,
            OutsideVehicleLeftToRightFast,
            ElectricGate,
            RobotTrap,
            GreenLight,
            Hydrant,
            AnimatedObjectRandomTime,
            BusExplosion,
            HippyBus,
            Tentacle,
            Eye,
            YachtSmoke,
            ZombieTrap,
            UObjOutsideFlyRightToLeft,
            Tank,
            DestructableBarrier,
            Hologram,
            SwampMan
        }

        /// <summary>
        /// Not referenced inside this class; SetUObjTypeAnimation and ShowForcedUObjTypeAnimation
        /// take clip names as plain strings.
        /// </summary>
        public enum UObjTypeAnimationE {
            UObjTargetSign,
            UObjTrashSign,
            UObjDoorSign,
            UObjTimerSign,
            UObjExplosionTimerSign
        }

        public ObjectAiTypeE aiType;
        /// <summary>
        /// Road-kill count for this instance. It is never reset here, so once it reaches 15 every
        /// later RoadKill call processes the achievement again.
        /// </summary>
        private int totalRoadKills;
        private float _staticZCache;

        /// <summary>
        /// Binds this behaviour to the clip and must precede every other call. The children are
        /// found before InitFace because InitFace falls back to Normal's sprite. The anchor is
        /// resolved before the sign container is parented under it.
        /// </summary>
        public virtual void Init(GameObject clip) {
            Clip = clip;
            TriggerPivot = GameObjectManager.GOManager.GetChildByName(Clip, "TriggerPivot");
            HighLight = GameObjectManager.GOManager.GetChildByName(Clip, "HighLight");
            Active = GameObjectManager.GOManager.GetChildByName(Clip, "Active");
            Normal = GameObjectManager.GOManager.GetChildByName(Clip, "Normal");
            Used = GameObjectManager.GOManager.GetChildByName(Clip, "Used");
            InitFace();
            BoxcolliderComp = Clip.GetComponent<BoxCollider>();

            _isInit = true;
            IsUsed = false;

            // The use-button sign container stays hidden until ShowUseButtonSign turns it on.
            _uObjSign = GameObjectManager.GOManager.LoadFromResources("Stuff/UObjSignContainer");
            _uObjSign.gameObject.SetActive(false);
            _uObjSignAnimation = GameObjectManager.GOManager.GetChildByName(_uObjSign, "UObjSign")
                .GetComponent<tk2dSpriteAnimator>();
            _uObjSignAnimation.Sprite.scale = new Vector3(1, 1, 1);
            _uObjSignText = GameObjectManager.GOManager.GetChildByName(_uObjSign, "Text").GetComponent<tk2dTextMesh>();
            _uObjSignText.text = Lang.Transl(string.Empty);
            _uObjSignText.Commit();


            // Signs attach to a "SignAnchor" child when the clip has one, otherwise directly to
            // the clip.
            InitAnchor();
            GameObjectManager.GOManager.SetParent(_signAnchor, _uObjSign.gameObject);
            GameObjectManager.GOManager.SetZ(_signAnchor, -4);

            GameObject star = GameObjectManager.GOManager.GetChildByName(Clip, "Star");
            if (star != null) {
                Star = star.GetComponent<tk2dSpriteAnimator>();
                // The star blink is scheduled 900 to 1799 timer ticks after Init, since Unity's
                // integer Random.Range excludes its maximum. Unlike the default, this timer is
                // created with nullAfterComplete set to false.
                AddTimer(Random.Range(900, 1800), () => ShowStar(), false);
            }

            // The locked sign is optional and is searched under the anchor, which may be the clip
            // itself. SetLocked tolerates its absence.
            _uObjSignLocked = GameObjectManager.GOManager.GetChildByName(_signAnchor, "UObjLockedSign");

            // The type sign is loaded under the anchor and kept hidden until ShowUObjTypeSign or
            // ShowForcedUObjTypeAnimation turns it on.
            _uObjTypeSignAnimation = GameObjectManager.GOManager
                .LoadFromResources("Stuff/UObjSign", _signAnchor)
                .GetComponent<tk2dSpriteAnimator>();
            _uObjTypeSignAnimation.gameObject.SetActive(false);
            _uObjTypeSignAnimation.Sprite.scale = new Vector3(1, 1, 1);

            // Destruct removes this same delegate from FrameCreator, so the per-frame search stops
            // only after Destruct runs.
            FrameCreator.AddNormal(SearchPlayerInRange);

            if (_uObjSignLocked != null) {
                _uObjSignLocked.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Prefers a sprite on the clip itself and otherwise uses Normal's sprite. Face can stay
        /// null, which SetFaceColor tolerates but FlipX and UpdateSpawnerInfo do not.
        /// </summary>
        private void InitFace() {
            Face = Clip.GetComponent<tk2dBaseSprite>();
            if (Face == null && Normal != null) {
                Face = Normal.GetComponent<tk2dBaseSprite>();
            }
        }

        public UObjectSpawnerData GetSpawnerData() {
            return _uObjSpawnerData;
        }

        /// <summary>
        /// Copies this component's transform position, rather than the clip's, together with the
        /// current flip into the spawner record.
        /// </summary>
        public void UpdateSpawnerInfo() {
            _uObjSpawnerData.Position = transform.position;
            _uObjSpawnerData.IsFlipped = Face.FlipX;
        }

        /// <summary>
        /// Mirrors the object horizontally, and calling it twice restores the original state. Face
        /// is toggled, then every sprite under HighLight, Active and Used is toggled, including
        /// inactive sprites. Box collider centres and direct children named "Collider" are mirrored
        /// on x. Finally the workshop input is told to skip a frame.
        /// </summary>
        public void FlipX() {
            Face.FlipX = !Face.FlipX;
            var spritesList = new List<tk2dBaseSprite>();
            if (HighLight != null) {
                spritesList.AddRange(HighLight.GetComponentsInChildren<tk2dBaseSprite>(true));
            }
            if (Active != null) {
                spritesList.AddRange(Active.GetComponentsInChildren<tk2dBaseSprite>(true));
            }
            if (Used != null) {
                spritesList.AddRange(Used.GetComponentsInChildren<tk2dBaseSprite>(true));
            }
            spritesList.ForEach(e => {
                if (e != null) {
                    e.FlipX = !e.FlipX;
                }
            });
            // This GetComponentsInChildren call does not include inactive objects, so colliders on
            // disabled children keep their centre. For example, a centre of (3, 1, 0) becomes (-3,
            // 1, 0).
            GetComponentsInChildren<BoxCollider>().ToList().ForEach(e => {
                e.center = new Vector3(-e.center.x, e.center.y, e.center.z);
            });

            // Only direct children are visited. Each matching child gets its local x negated and
            // all of its Euler angles negated, so (0, 0, 30) becomes (0, 0, -30).
            foreach (Transform child in gameObject.transform) {
                if (child.name == "Collider") {
                    GameObject go = child.gameObject;
                    Vector3 pos = child.gameObject.transform.localPosition;
                    GameObjectManager.GOManager.SetX(go, -pos.x);
                    child.gameObject.transform.eulerAngles = -child.gameObject.transform.eulerAngles;
                }
            }

            WorkshopInputController.SkipUpdateFrame();
        }

        public void SetSpawnerData(UObjectSpawnerData spawnData) {
            _uObjSpawnerData = spawnData;
        }

        private void InitAnchor() {
            _signAnchor = GameObjectManager.GOManager.GetChildByName(Clip, "SignAnchor");
            if (_signAnchor != null) {
                _signAnchor.SetActive(true);
            } else {
                _signAnchor = Clip;
            }
        }

        /// <summary>
        /// Passing ItemTidE.no leaves the current requirement unchanged. The item prefab is loaded
        /// from "Items/" plus the enum name. If loading fails, RequiredItem is reset to false, so
        /// the object needs no item. Because the prefab is parented under the sign anchor, this
        /// must run after Init.
        /// </summary>
        public void SetRequiredItem(ItemTemplate.ItemTidE tid) {
            if (tid.Equals(ItemTemplate.ItemTidE.no)) {
                return;
            }
            requiredItemTid = tid;
            RequiredItem = true;
            var go = GameObjectManager.GOManager.LoadFromResources("Items/" + tid);
            if (go == null) {
                RequiredItem = false;
                return;
            }
            requiredItemGO = go;
            requiredItemGO.SetActive(false);
            GameObjectManager.GOManager.SetParent(_signAnchor, requiredItemGO);
            // ShowRequiredItemSight calls SetActive on this child without a null check, so the
            // item prefab needs a "Required" child.
            requiredItemHighLight = GameObjectManager.GOManager.GetChildByName(requiredItemGO, "Required");
        }

        /// <summary>
        /// Count is read again on every iteration, so a timer added by a completing callback is
        /// ticked in the same pass.
        /// </summary>
        private void FixedUpdate() {
            if (_timerList == null) {
                return;
            }
            for (int i = 0; i < _timerList.Count; i++) {
                _timerList[i].ProcessTimer();
            }
        }

        public void SetFaceColor(Color color) {
            if (Face != null) {
                Face.color = color;
            }
        }

        public virtual void AddTag(string _tag) {
            Tag = _tag;
        }

        /// <summary>
        /// Called every frame through FrameCreator. The action lists fire every frame, while the
        /// highlight calls return early unless the state actually changes.
        /// </summary>
        public virtual void SearchPlayerInRange() {
            if (IsPlayerInRange) {
                OnFoundPlayerList.ForEach(e => e());
                if (!IsTrigger) {
                    ShowHighlight();
                }
            } else {
                OnNoPlayerList.ForEach(e => e());
                if (!IsTrigger) {
                    HideHighLight();
                }
            }
        }

        /// <summary>
        /// Shows the highlight state. The required-item prompt starts blinking only when the player
        /// lacks an available required item. With syncAnimHighLight set, the highlight animation
        /// starts from the normal animation's current frame, so the switch does not visibly jump.
        /// </summary>
        private void ShowHighlight() {
            if (IsHighlighted || HighLight == null) {
                return;
            }
            IsHighlighted = true;
            bool reqItemStatus = RequiredItemStatus();
            if (!reqItemStatus) {
                ShowRequiredItemSight();
            }
            ShowUObjTypeSign();
            HighLight.SetActive(true);
            if (HideNormalInHighlight) {
                // Normal must exist whenever HideNormalInHighlight is set.
                Normal.SetActive(false);
            }
            if (syncAnimHighLight
                && animationHighLight != null
                && animationNormal != null 
                && animationNormal.CurrentClip != null) {
                    animationHighLight.PlayFromFrame(animationNormal.CurrentFrame);
            }
            if (animationHighLight != null) {
                animationHighLight.Play();
            }
            if (stopNormalAnim && animationNormal != null) {
                animationNormal.StopAndResetFrame();
            }
        }

        /// <summary>
        /// Reverses ShowHighlight. HideHighLightScreenInventoryItem checks IsHighlighted, so it has
        /// to run before the flag is cleared below. Normal is restored only while the object is
        /// unused, so an object finished by Use keeps Normal hidden.
        /// </summary>
        private void HideHighLight() {
            if (!IsHighlighted || HighLight == null) {
                return;
            }
            HideUseButtonSign();
            HideRequiredItemSight();
            HideHighLightScreenInventoryItem();
            HideUObjTypeSign();
            if (HideNormalInHighlight && !IsUsed) {
                Normal.SetActive(true);
            }
            HighLight.SetActive(false);
            IsHighlighted = false;
            if (syncAnimHighLight
                && animationHighLight != null
                && animationNormal != null
                && animationNormal.CurrentClip != null) {
                    // Mirrors the sync in ShowHighlight by handing the highlight animation's frame
                    // back to the normal animation.
                    animationNormal.PlayFromFrame(animationHighLight.CurrentFrame);
            }
            if (animationNormal != null) {
                animationNormal.Play();
            }
            if (stopNormalAnim && animationNormal != null) {
                animationNormal.Play();
            }
        }

        /// <summary>
        /// Shows the required-item prefab and starts the endless fade loop over its "Required"
        /// child.
        /// </summary>
        private void ShowRequiredItemSight() {
            if (RequiredItem && requiredItemGO != null) {
                requiredItemGO.SetActive(true);
                requiredItemHighLight.SetActive(true);
                FadeOutRequiredItemHighLight();
                reqItemHighlighted = true;
            }
        }

        /// <summary>
        /// Nulling _reqItemAlpha makes any fade still in flight fail its identity check, which ends
        /// the loop.
        /// </summary>
        private void HideRequiredItemSight() {
            if (RequiredItem && requiredItemGO != null) {
                requiredItemGO.SetActive(false);
                reqItemHighlighted = false;
                _reqItemAlpha = null;
            }
        }

        /// <summary>
        /// Half of the required-item blink. It starts at alpha 0.5, re-shows the child and calls
        /// FadeOut(1, 50). When that completes and this fade is still current, it hands over to
        /// FadeOutRequiredItemHighLight.
        /// </summary>
        private void FadeInRequiredItemHighLight() {
            Alpha alpha = new Alpha(requiredItemHighLight);
            _reqItemAlpha = alpha;
            alpha.SetAlpha(0.5);
            requiredItemHighLight.SetActive(true);
            alpha.OnFadeOut = () => {
                alpha.Destruct();
                // The Alpha is destructed first in every case. The loop continues only if no newer
                // fade has replaced this one and HideRequiredItemSight has not cleared the field.
                if (alpha != _reqItemAlpha) return;
                FadeOutRequiredItemHighLight();
            };
            alpha.FadeOut(1, 50);
        }

        /// <summary>
        /// Other half of the blink. It starts at alpha 1 and calls FadeOut(0.5, 50). When that
        /// completes it hides the child and starts the fade-in half again, so the two methods keep
        /// alternating.
        /// </summary>
        private void FadeOutRequiredItemHighLight() {
            // Unity's implicit bool conversion is false for both null and destroyed objects.
            if (!requiredItemHighLight) {
                return;
            }
            Alpha alpha = new Alpha(requiredItemHighLight);
            _reqItemAlpha = alpha;
            alpha.SetAlpha(1);
            alpha.OnFadeOut = () => {
                alpha.Destruct();
                if (alpha != _reqItemAlpha) return;
                requiredItemHighLight.SetActive(false);
                FadeInRequiredItemHighLight();
            };
            alpha.FadeOut(0.5, 50);
        }

        /// <summary>
        /// Overlaps a sphere of ActivationRadius at GetRaycastPosition. The first dead NPC that is
        /// not in ObjectIdMask fires OnDeadNearbyList once and ends the loop. npc is reset to null
        /// after each miss, so a null after the loop means nothing matched and OnNoDeadNearbyList
        /// fires, which also covers an empty overlap.
        /// </summary>
        public void SearchAnyDeadInRange() {
            var colls = Physics.OverlapSphere(GetRaycastPosition(), ActivationRadius, SearchMask);

            NpcBase npc = null;
            if (colls.Length > 0) {
                for (int i = 0; i < colls.Length; i++) {
                    npc = NpcController.GetNpcFromObject(colls[i].gameObject);
                    if (npc != null && npc.StatusData.IsDead &&
                        !IsInMask(npc.GetNpcCompsData().Clip.GetInstanceID(), ObjectIdMask)) {
                        OnDeadNearbyList.ForEach(e => e());
                        break;
                    }
                    npc = null;
                }
            }
            if (npc == null) {
                OnNoDeadNearbyList.ForEach(e => e());
            }
        }

        /// <summary>
        /// Same scan as the dead search, but it matches the first living NPC that is not masked.
        /// </summary>
        public void SearchAnyLiveInRange() {
            var colls = Physics.OverlapSphere(GetRaycastPosition(), ActivationRadius, SearchMask);

            NpcBase npc = null;
            if (colls.Length > 0) {
                for (int i = 0; i < colls.Length; i++) {
                    npc = NpcController.GetNpcFromObject(colls[i].gameObject);
                    if (npc != null && !npc.StatusData.IsDead &&
                        !IsInMask(npc.GetNpcCompsData().Clip.GetInstanceID(), ObjectIdMask)) {
                        OnLiveNearbyList.ForEach(e => e());
                        break;
                    }
                    npc = null;
                }
            }
            if (npc == null) {
                OnNoLiveNearbyList.ForEach(e => e());
            }
        }

        /// <summary>
        /// Matches the first living, unmasked NPC that is a zombie or poisoned. It reuses the live
        /// lists, so it shares their actions with SearchAnyLiveInRange.
        /// </summary>
        public void SearchAnyZombieInRange() {
            var colls = Physics.OverlapSphere(GetRaycastPosition(), ActivationRadius, SearchMask);

            NpcBase npc = null;
            if (colls.Length > 0) {
                for (int i = 0; i < colls.Length; i++) {
                    npc = NpcController.GetNpcFromObject(colls[i].gameObject);
                    if (npc != null && !npc.StatusData.IsDead && (npc.StatusData.IsZombie || npc.StatusData.IsPoisoned)
                        && !IsInMask(npc.GetNpcCompsData().Clip.GetInstanceID(), ObjectIdMask)) {
                        OnLiveNearbyList.ForEach(e => e());
                        break;
                    }
                    npc = null;
                }
            }
            if (npc == null) {
                OnNoLiveNearbyList.ForEach(e => e());
            }
        }

        private static bool IsInMask(int objectId, List<int> listId) {
            return listId.Any(mask => mask == objectId);
        }

        /// <summary>
        /// Raises the limit to 99999, so Use sets IsUsed only after that many calls.
        /// </summary>
        public void SetInfinityAmmount() {
            _limitUse = 99999;
        }

        /// <summary>
        /// True only while the object is neither used nor locked. Required items are checked
        /// separately through RequiredItemStatus.
        /// </summary>
        public bool CanBeUsed() {
            bool isBodyCarrying = false;
            NpcBase player = NpcController.GetPlayer();
            if (player != null) {
                isBodyCarrying = player.StatusData.CarriedBody != null;
            }
            bool playerIsFree = true;
            return !IsUsed && !_isLocked && playerIsFree;
        }

        /// <summary>
        /// True when no item is required. Otherwise it asks the player's inventory whether the item
        /// is available, which needs a player to exist.
        /// </summary>
        public bool RequiredItemStatus()
        {
            var result = true;
            if (RequiredItem && !PlayerHasAvailableItem()) {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Like RequiredItemStatus, but it only asks whether the item exists in the inventory, not
        /// whether it is available.
        /// </summary>
        public bool RequiredRemotelyControlledItemStatus()
        {
            var result = true;
            if (RequiredItem && !PlayerHasItem()) {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Toggles the optional locked sign together with the flag that CanBeUsed reads.
        /// </summary>
        public void SetLocked(bool state) {
            if (_uObjSignLocked != null) {
                _uObjSignLocked.gameObject.SetActive(state);
            }
            _isLocked = state;
        }

        public bool GetLocked() {
            return _isLocked;
        }

        /// <summary>
        /// Acts only when a cop exists and the NPC being arrested is the player. It then queues
        /// this object for teleport locking and launches "MarioSpawner" only if no Mario NPC is
        /// present, so repeated calls do not stack spawns.
        /// </summary>
        protected void SpawnMarioEvent() {
            if (NpcController.GetCop() != null && GameController.Instance.PoliceArrestNpc == NpcController.GetPlayer()) {
                UObjectsController.AddTeleportToLockList(this);
                if (NpcController.GetSpecList(NpcAiController.NpcAiTypeE.Mario).Count <= 0) {
                    SpawnerController.Instance.LaunchCustomSpawner("MarioSpawner");
                }
            }
        }

        internal void LockBlockedNodes() {
            UObjectsController.LockBlockedNodes(this);
        }

        /// <summary>
        /// For example, with _limitUse at 3 the first two calls leave IsUsed false and the third
        /// sets it. When an item is required, the player's inventory consumes it on every call,
        /// which needs a player to exist. The highlight is then hidden with the new IsUsed value in
        /// place.
        /// </summary>
        public virtual void Use() {
            _limitCurr++;
            if (_limitCurr >= _limitUse) {
                IsUsed = true;
            }
            if (RequiredItem) {
                NpcController.GetPlayer().GetInventory().UseItem(requiredItemTid);
            }
            HideHighLight();
        }

        /// <summary>
        /// Applies the same suspicion change to each NPC in the suspicious list near the player.
        /// </summary>
        public static void AddSuspiciousUseUObject(int value) {
            foreach (var npc in NpcController.GetSuspListNearPlayer()) {
                NpcController.ChangeSuspicionVal(npc, value);
            }
        }

        /// <summary>
        /// Adds the collider centre once and ignores InstAnchor. For a clip at (10, 0, 0) with
        /// centre (0, 5, 0) this gives (10, 5, 0), whereas GetRaycastPosition gives (10, 10, 0).
        /// </summary>
        public Vector3 GetReyCastPosition() {
            if (BoxcolliderComp != null) {
                return Clip.transform.position + BoxcolliderComp.center;
            }
            return Clip.transform.position;
        }

        /// <summary>
        /// cnt and the flag go straight to TimerCustom.InitTimer. The timer is then ticked by
        /// FixedUpdate.
        /// </summary>
        public void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true) {
            TimerCustom timer = new TimerCustom();
            timer.InitTimer(cnt, onComplete, nullAfterComplete);
            _timerList.Add(timer);
        }

        public void DeleteTimers() {
            _timerList.Clear();
        }

        /// <summary>
        /// Tears the object down. All action lists, the mask and the timers are cleared, the
        /// per-frame search is unregistered and the task executor is closed. Unity destroys the
        /// clip at the end of the frame, and Clip is nulled, so any later call that reads Clip
        /// fails.
        /// </summary>
        public void Destruct() {
            OnFoundPlayerList.Clear();
            OnNoPlayerList.Clear();
            ObjectIdMask.Clear();
            _timerList.Clear();
            OnDeadNearbyList.Clear();
            OnLiveNearbyList.Clear();
            OnNoLiveNearbyList.Clear();
            OnNoDeadNearbyList.Clear();

            FrameCreator.RemoveNormal(SearchPlayerInRange);
            DeleteTimers();
            _taskManager.Clean();
            _taskManager.Destruct();
            Destroy(Clip);
            Clip = null;
            _uObjSignLocked = null;
        }

        private bool PlayerHasAvailableItem()
        {
            return NpcController.GetPlayer().GetInventory().AvailableItem(requiredItemTid);
        }

        private bool PlayerHasItem()
        {
            return NpcController.GetPlayer().GetInventory().ItemExists(requiredItemTid);
        }

        /// <summary>
        /// Plays the sign clip named after the current use-button sign value, then highlights the
        /// required item on the screen inventory.
        /// </summary>
        private void ShowUseButtonSign() {
            _uObjSign.SetActive(true);
            _uObjSignAnimation.Play(InputButtonSignController.Instance.GetUseGoButtonSign().ToString());
            HighLightScreenInventoryItem();
        }

        private void HideUseButtonSign() {
            _uObjSign.SetActive(false);
        }

        /// <summary>
        /// Passing ItemTidE.no leaves the current setting untouched. Otherwise it records the item
        /// and marks the object as a spawner.
        /// </summary>
        public void SetSpawnedItem(ItemTemplate.ItemTidE tid)
        {
            if (tid.Equals(ItemTemplate.ItemTidE.no))
            {
                return;
            }
            spawnedItem = tid;
            itemSpawner = true;
        }

        private void HighLightScreenInventoryItem()
        {
            if (RequiredItem) {
                GameController.Instance.GetScreenInventory().HighLightItem(requiredItemTid);
            }
        }

        /// <summary>
        /// Runs only while highlighted, which is why HideHighLight calls it before clearing
        /// IsHighlighted.
        /// </summary>
        private void HideHighLightScreenInventoryItem()
        {
            if (RequiredItem && IsHighlighted) {
                GameController.Instance.GetScreenInventory().HideHighLightItem(requiredItemTid);
            }
        }

        /// <summary>
        /// Each call appends another kill callback, so calling it twice awards the score twice per
        /// kill.
        /// </summary>
        protected void SetScoreOnKill(int score, string text = "")
        {
            _weapon.OnKillList.Add(() => GameController.Instance.AddScoreTraps(score, text));
        }

        protected void SetScoreOnKillCombo(int score, string text = "")
        {
            _weapon.OnKillList.Add(() => GameController.Instance.AddComboScore(score, text));
        }

        /// <summary>
        /// Clears only the flag. If _limitCurr has already reached _limitUse, the next Use sets
        /// IsUsed again straight away.
        /// </summary>
        protected void Reactivate() {
            IsUsed = false;
        }

        protected void Deactivate()
        {
            IsUsed = true;
        }

        /// <summary>
        /// Restores the visual states and zeroes the use counter, so the full use limit applies
        /// again.
        /// </summary>
        protected void Reset()
        {
            if (Used != null)
            {
                Used.SetActive(false);
            }

            if (Normal != null)
            {
                Normal.SetActive(true);
            }

            if (Active != null)
            {
                Active.SetActive(false);
            }

            IsUsed = false;
            _limitCurr = 0;
        }

        /// <summary>
        /// Clears only the used flag. The counter and the required item stay as they are.
        /// </summary>
        protected void ChangeRequiredItem()
        {
            IsUsed = false;
        }

        /// <summary>
        /// Start point for the searches, victim checks, radius filters and RoadKill. It is the clip
        /// position plus twice the collider centre, and an "InstAnchor" child's world position
        /// overrides both.
        /// </summary>
        public Vector3 GetRaycastPosition() {
            Vector3 pos = Clip.transform.position;
            if (BoxcolliderComp != null) {
                pos += BoxcolliderComp.center*2;
            }
            var pos2 = GameObjectManager.GOManager.GetChildByName(Clip, "InstAnchor");
            if (pos2 != null) {
                pos = pos2.transform.position;
            }
            return pos;
        }

        /// <summary>
        /// World position of "InstAnchor" with z dropped, or (0, 0) when there is no such child.
        /// </summary>
        public Vector2 GetInstPositionModificator() {
            Vector2 pos = Vector2.zero;
            var pos2 = GameObjectManager.GOManager.GetChildByName(Clip, "InstAnchor");
            if (pos2 != null) {
                pos = pos2.transform.position;
            }
            return pos;
        }

        public bool IsControlledRemotely()
        {
            return controlledRemotely;
        }

        /// <summary>
        /// Shows the star only on an object that has never been used. The completion callback hides
        /// it again.
        /// </summary>
        private void ShowStar() {
            if (Star != null && !IsUsed && _limitCurr == 0) {
                Star.gameObject.SetActive(true);
                Star.Play();
                Star.AnimationCompleted = (a, b) => {
                    Star.gameObject.SetActive(false);
                };
            }
        }

        /// <summary>
        /// The setter translates the value and upper-cases it. The getter returns the stored text.
        /// </summary>
        public string StatusBarText {
            get {
                return statusBarText;
            }
            set {
                statusBarText = Lang.Transl(value).ToUpper();
            }
        }

        public string UseText {
            get {
                return useText;
            }
            set {
                useText = value;
            }
        }

        /// <summary>
        /// The type sign stays up while the player is in range or while it is forced.
        /// </summary>
        public void HideUObjTypeSign() {
            if (_uObjTypeSignAnimation != null && !IsPlayerInRange && !showForcedUObjTypeSign) {
                _uObjTypeSignAnimation.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the type sign only before the first use, and only after SetUObjTypeAnimation has
        /// found a clip.
        /// </summary>
        public void ShowUObjTypeSign() {
            if (showUObjTypeSign && _uObjTypeSignAnimation != null && _limitCurr == 0) {
                _uObjTypeSignAnimation.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// A clip name the animator does not know is ignored, and showUObjTypeSign keeps its
        /// previous value.
        /// </summary>
        protected void SetUObjTypeAnimation(string animation) {
            if (_uObjTypeSignAnimation.GetClipByName(animation) != null) {
                _uObjTypeSignAnimation.Play(animation);
                showUObjTypeSign = true;
            }
        }

        /// <summary>
        /// Shows the sign even when the clip was not found, and ignores the use count.
        /// </summary>
        public void ShowForcedUObjTypeAnimation(string animation) {
            SetUObjTypeAnimation(animation);
            showForcedUObjTypeSign = true;
            _uObjTypeSignAnimation.gameObject.SetActive(true);
        }

        /// <summary>
        /// Clears only the flag. The sign stays visible until HideUObjTypeSign next runs with the
        /// player out of range.
        /// </summary>
        public void HideForcedUObjTypeAnimation() {
            showForcedUObjTypeSign = false;
        }

        /// <summary>
        /// Asks DamageController for a victim for this weapon near GetRaycastPosition. If there is
        /// none, the player says a line and Reset restores the object, so it can be used again.
        /// </summary>
        protected bool IsAvailableVictim() {
            NpcBase availableVictim = DamageController.AvailableVictim(_weapon,
                GetRaycastPosition());
            if (availableVictim == null) {
                NpcController.GetPlayer().GetDialogController().ShowDialogTextAndRemoveOnTimer(
                    Lang.Transl("I need a victim")
                    ,50);
                Reset();
            }
            return availableVictim != null;
        }

        /// <summary>
        /// When the player carries a body, the body is set down and damage is applied, and the
        /// method returns true whatever the damage check returned. A dead body is recorded as
        /// LastVictim if the weapon has none yet. Otherwise it returns the damage check's result,
        /// and on failure it shows a line and calls Reset.
        /// </summary>
        protected bool CheckVictimBetweenPlayerAndTrapAndInflictDamage() {
            NpcBase carriedBody = NpcController.GetPlayer().StatusData.CarriedBody;
            if (carriedBody != null) {
                NpcController.GetPlayer().BaseAiComp.StandDownBodyAndRestoreSpeed();
                DamageController.CheckVictimBetweenPlayerAndTrapAndInflictDamage(_weapon,
                    GetRaycastPosition());
                if (carriedBody.StatusData.IsDead && _weapon.LastVictim == null) {
                    _weapon.LastVictim = carriedBody;
                }
                return true;
            }
            bool result = DamageController.CheckVictimBetweenPlayerAndTrapAndInflictDamage(_weapon,
                GetRaycastPosition());
            if (!result) {
                NpcController.GetPlayer().GetDialogController().ShowDialogTextAndRemoveOnTimer(
                    Lang.Transl("I have to be close to victim")
                    ,50);
                Reset();
            }
            return result;
        }

        /// <summary>
        /// With no list given, it selects NPCs that are idle, alive, not special and not carrying
        /// anyone. A list passed in is filtered in place. A radius of zero or less disables the
        /// distance filter. The limit drops entries from the front, so five NPCs with a limit of 2
        /// keep the last two.
        /// </summary>
        public void LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE tree, int radius = 40, List<NpcBase> npcList = null,
            int limit = 0) {
            if (npcList == null) {
                npcList = NpcController.GetNpcList()
                    .Where(npc => !npc.StatusData.IsArrested && !npc.StatusData.IsStuned
                                  && !npc.StatusData.IsDrunkSleep && !npc.StatusData.IsCallingCops
                                  && !npc.StatusData.IsPlayer && !npc.StatusData.IsAlerted && !npc.StatusData.IsStatic
                                  && !npc.StatusData.IsDead && !npc.StatusData.IsSpecial &&
                                  npc.StatusData.CarryingNpc == null)
                    .ToList();
            }
            if (radius > 0) {
                npcList.RemoveAll(
                    npc => Vector3.Distance(npc.GetNpcCompsData().Clip.transform.position, GetRaycastPosition()) >
                           radius);
            }
            if (limit > 0) {
                while (npcList.Count > limit) {
                    npcList.RemoveAt(0);
                }
            }
            npcList.ForEach(npc => {
                if (tree == BehaviourController.TreeBehE.RunAwayFromCrimeBeh) {
                    // Only the run-away-from-crime tree also raises each NPC's suspicion by 10
                    // before the tree starts.
                    NpcController.ChangeSuspicionVal(npc, 10);
                }
                BehaviourController.LoadAndRunTree(npc.BaseAiComp, tree);
            });
        }

        /// <summary>
        /// Selects NPCs that pass NpcStatusDataController.CompareToStatus for statusToCompare, then
        /// filters by radius and limit the same way as LaunchNewBeheviourToNpcList and adds the
        /// effect uniquely to each.
        /// </summary>
        public void AddEffectToNpcList(StatusEffectData.EffectTidE tid, int radius = 40, int limit = 0, 
                                        NpcStatusDataController.StatusE statusToCompare = NpcStatusDataController.StatusE.No) {
            List<NpcBase> npcList = new List<NpcBase>();
            foreach(var npc in NpcController.GetNpcList()) {
                if (NpcStatusDataController.CompareToStatus(npc, statusToCompare)) {
                    npcList.Add(npc);
                }
            }
           
            if (radius > 0) {
                npcList.RemoveAll(
                    npc => Vector3.Distance(npc.GetNpcCompsData().Clip.transform.position, GetRaycastPosition()) >
                           radius);
            }
            if (limit > 0) {
                while (npcList.Count > limit) {
                    npcList.RemoveAt(0);
                }
            }
            npcList.ForEach(npc => StatusEffectController.AddUnique(npc, tid));
        }

        /// <summary>
        /// Null, empty and single-space values are ignored, so blank fields in UObjAdditionalParams
        /// keep the current text.
        /// </summary>
        public virtual void SetStatusBarText(string text) {
            if (text != null && text.Length > 0 && !text.Equals(" ")) {
                StatusBarText = text;
            }
        }

        /// <summary>
        /// Radii of zero or less leave the weapon unchanged.
        /// </summary>
        public virtual void SetWeaponRadius(int radius) {
            if (radius > 0) {
                _weapon.Radius = radius;
            }
        }

        /// <summary>
        /// The string names a public field on AudioController, which is read from its Instance and
        /// cast to a string array. A name that matches no public field makes GetField return null,
        /// and the call throws.
        /// </summary>
        public virtual void SetWeaponSound(string sound) {
            if (sound != null && sound.Length > 0 && !sound.Equals(" ")) {
                _weapon.SoundString = (string[]) typeof(AudioController).GetField(sound).GetValue(AudioController.Instance);
            }
        }

        public virtual void SetUseActiveSound(string sound) {
            if (sound != null && sound.Length > 0 && !sound.Equals(" ")) {
                useActiveSound = (string[]) typeof(AudioController).GetField(sound).GetValue(AudioController.Instance);
            }
        }

        /// <summary>
        /// Plays the use sound on the Effects channel and places it at the clip's position.
        /// </summary>
        public void PlayUseActiveSound() {
            AudioController.Instance.PlayAudio(
                useActiveSound,
                AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(
                useActiveSound,
                Clip.transform.position,
                150,
                50);
        }

        /// <summary>
        /// Dynamic placement parents the clip under the dynamic container and derives z from
        /// FixZIndex. Static placement parents it under the static container and uses the given
        /// zCoord. A layout may then adjust z. Last, the depth modifier adds 0.1 per step, so a
        /// modifier of 3 adds 0.3 to the local z.
        /// </summary>
        public void UpdateZCoord(bool dynamicContainer, float zCoord,
            ObjectLayout layout) {
            if (dynamicContainer) {
                GameObjectManager.GOManager.SetParent(
                    UObjectsController.GetDynamicContainer(), Clip, false);
                GameObjectManager.GOManager.SetZ(Clip,
                    GameObjectManager.GOManager.FixZIndex(Clip.transform), false);
            } else {
                GameObjectManager.GOManager.SetParent(
                    UObjectsController.GetStaticContainer(), Clip, false);
                GameObjectManager.GOManager.SetZ(Clip, zCoord);
            }
            if (layout != null) {
                layout.FixZIndex(Clip);
            }
            GameObjectManager.GOManager.SetZ(Clip, Clip.transform.localPosition.z+_depthModifier*0.1f);
        }

        private int _depthModifier;

        public int GetZDepthMod() {
            return _depthModifier;
        }

        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise it stores the value in the spawner
        /// record, which must be set, and always recomputes z through the dynamic-container path.
        /// </summary>
        public void SetZDepthMod(int mod) {
            if (_depthModifier == mod) {
                return;
            }
            _depthModifier = mod;
            _uObjSpawnerData.Depth = mod;
            UpdateZCoord(true, 0, null);
        }

        /// <summary>
        /// Reads the optional UObjAdditionalParams component on the clip. Each setter ignores blank
        /// or non-positive values, so only filled fields override the defaults.
        /// </summary>
        public void GetUObjAdditionalParams() {
            UObjAdditionalParams _additionalParams = Clip.GetComponent<UObjAdditionalParams>();
            if (_additionalParams == null) {
                return;
            }
            SetStatusBarText(_additionalParams.statusBarText);
            SetWeaponRadius(_additionalParams.weaponRadius);
            SetWeaponSound(_additionalParams.weaponSound);
            SetUseActiveSound(_additionalParams.useActiveSound);
        }

        /// <summary>
        /// Overlaps a sphere of radius 20 at GetRaycastPosition on the layer mask with only bit 9
        /// set, skipping colliders on this object. Each NPC that is alive and killable is handled:
        /// the player is stunned, and stunned or drunk-sleeping NPCs are killed without a scream.
        /// Any other NPC screams first. Every kill is flagged as an accident, reported and covered,
        /// passed to RoadKillListener and counted.
        /// </summary>
        protected void RoadKill() {
            Vector3 pos = GetRaycastPosition();
            Collider[] colls = Physics.OverlapSphere(pos, 20, 1 << 9);
            for (int i = 0; i < colls.Length; i++) {
                if (gameObject.GetInstanceID() != colls[i].gameObject.GetInstanceID()) {
                    NpcBase npc = NpcController.GetNpcFromObject(colls[i].gameObject);
                    if (npc != null && !npc.StatusData.IsDead && npc.StatusData.IsKillable) {
                        if (npc.StatusData.IsPlayer) {
                            // стагнем вместо убийства
                            npc.BaseAiComp.StoonNpc(npc.BaseAiComp.DefaultChain, 200);
                        } else if (npc.StatusData.IsStuned || npc.StatusData.IsDrunkSleep) {
                            // если стайн или мегаспать - сразу убивает
                            npc.StatusData.KilledWithAccident = true;
                            npc.StatusData.IsReportedToCops = true;
                            npc.StatusData.IsCovered = true;
                            NpcController.KillNpc(npc);
                            RoadKillListener(npc);
                            totalRoadKills++;
                        }
                        else {
                            npc.StatusData.KilledWithAccident = true;
                            npc.StatusData.IsReportedToCops = true;
                            npc.StatusData.IsCovered = true;
                            AudioController.Instance.PlayAudio(npc.GetVictimScream(),
                                AudioController.ChannelTypeE.Effects);
                            AudioController.Instance.SetSoundProps(
                                npc.GetVictimScream(),
                                npc.GetNpcCompsData().Clip.transform.position,
                                100,
                                50);
                            NpcController.KillNpc(npc);
                            RoadKillListener(npc);
                            totalRoadKills++;
                        }
                    }
                }
            }
            // Checked on every call once this instance's count reaches 15, not only when the count
            // first crosses it.
            if (totalRoadKills >=15)
                AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleWithCar);
        }

        /// <summary>
        /// Empty hook that subclasses override to react to each road kill.
        /// </summary>
        protected virtual void RoadKillListener(NpcBase npcObj) {
        }

        /// <summary>
        /// No null check here, so the clip must have a HighLight child.
        /// </summary>
        public void HighlightState(bool val) {
            HighLight.SetActive(val);
        }

        /// <summary>
        /// No null check here, so the clip must have a Normal child.
        /// </summary>
        public void NormalState(bool val) {
            Normal.SetActive(val);
        }

        public Weapon GetWeapon() {
            return _weapon;
        }
    }
}
