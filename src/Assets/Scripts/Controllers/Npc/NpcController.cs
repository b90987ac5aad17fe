/*
 * Keeps one shared registry of every NPC in the level and the game rules that act across NPCs.
 * Init must run first, because it finds the container that CreateNpc parents new NPCs under.
 * CreateNpc builds an NpcBase, applies its AI type and behaviours, and stores it in a dictionary
 * keyed by GetinstId; GetNpcFromObject looks NPCs up there by a GameObject's instance ID. Role
 * lists (cop, doctor, SWAT, Mario) are filled separately through AddToSpecList. The other helpers
 * read this shared state to pick targets, adjust suspicion, count killable citizens toward the
 * win, and throttle dialogs and sounds through a single frame stamp shared by all NPCs.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Workshop.LevelManagement;
using BehaviorDesigner.Runtime;
using Pathfinding;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.Controllers.Game.AreaManager;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Controllers.Npc
{
    public class NpcController
    {
        /// <summary>
        /// Eagerly created singleton that every static method works through; its GameObject fields
        /// stay null until Init runs.
        /// </summary>
        private static readonly NpcController _instance = new NpcController();
        private GameObject _assetRoot;
        private GameObject _spawnersContainer;
        private GameObject _npcContainer;
        private NpcBase _playerNpc;
        /// <summary>
        /// Live killable citizens, changed only through ChangeNpcCounter; when it drops to zero or
        /// below while the player is alive, the game is won.
        /// </summary>
        public int NpcCount;
        /// <summary>
        /// Frame number of the last dialog text or sound that was let through. Every NPC shares it,
        /// so filterDelay throttles across all NPCs, not per NPC.
        /// </summary>
        private float _dialogFilter;
        private static string _npcStartMessage;

        /// <summary>
        /// Each key is added once; AddToNpcTodict ignores a second NPC with the same key, so the
        /// first registration wins.
        /// </summary>
        private Dictionary<int, NpcBase> _npcDictionary = new Dictionary<int, NpcBase>();
        private List<NpcBase> _copNpcList = new List<NpcBase>();
        private List<NpcBase> _doctorsNpcList = new List<NpcBase>();
        private List<NpcBase> _swatNpcList = new List<NpcBase>();
        private List<NpcBase> _marioNpcList = new List<NpcBase>();

        /// <summary>
        /// Prefab cache keyed by resource name under the "Npc/" Resources folder.
        /// </summary>
        private Dictionary<string, GameObject> _npcPreloadDict = new Dictionary<string, GameObject>();

        #region Public Methods

        public static NpcController Instance { get { return _instance; } }

        /// <summary>
        /// Resets NpcCount to zero but does not clear the dictionary or role lists. It resolves the
        /// container through the path AssetRoot, then Level, then NpcContainer.
        /// </summary>
        public static void Init()
        {
            BehaviourFarm.Init();
            _instance._assetRoot = GameObject.Find("AssetRoot");
            var baseLevel = Core.GameObjectManager.GOManager.GetChildByName(_instance._assetRoot, "Level");
            _instance._npcContainer = Core.GameObjectManager.GOManager.GetChildByName(baseLevel, "NpcContainer");
            _instance.NpcCount = 0;
            _npcStartMessage = Core.Localization.Lang.Transl("Officer, you need to see this!");
        }

        public static void AddToNpcCacheDict(string key)
        {
            if (!_instance._npcPreloadDict.ContainsKey(key))
            {
                // Resources.Load returns null when nothing matches; that null is still stored, and
                // because the key then exists, the load is never retried.
                var res = Resources.Load<GameObject>("Npc/" + key);
                _instance._npcPreloadDict.Add(key, res);
            }
        }

        /// <summary>
        /// Returns the live cache, not a copy, so changes made by callers affect later lookups.
        /// </summary>
        public static Dictionary<string, GameObject> GetNpcCacheDict()
        {
            return _instance._npcPreloadDict;
        }

        public static bool InArea(NpcBase npc, AreaManager.Areas area)
        {
            var value = npc.GetArea();
            return value == area;
        }

        public static string GetNpcStartMessage()
        {
            return _npcStartMessage;
        }

        /// <summary>
        /// Increase difficulty as player catched already
        /// </summary>
        public static void IncreaseCopChaseDifficulty()
        {
            // Each catch adds 150, clamped to 300..1200. For example, 1100 becomes 1250 and is
            // clamped to 1200; a value below 150 is raised to 300.
            GameController.Instance.CopMaxChaseTimer += 150;
            GameController.Instance.CopMaxChaseTimer = Mathf.Clamp(GameController.Instance.CopMaxChaseTimer, 300, 1200);

            // Pushes the new limit to every cop registered in the cop list, so cops that were
            // never added through AddToSpecList keep their old timer.
            foreach (var cop in _instance._copNpcList)
            {
                cop.ParamsData.SetChaseTimer(GameController.Instance.CopMaxChaseTimer);
            }
        }

        /// <summary>
        /// AI types without a role list are ignored, and an NPC already in its list is not added
        /// again.
        /// </summary>
        public static void AddToSpecList(NpcBase npc)
        {
            var list = GetSpecList(npc.StatusData.NpcAiType);
            if (list == null)
                return;

            if (!list.Contains(npc))
                list.Add(npc);
        }

        /// <summary>
        /// Returns the live list itself, or null for any AI type other than the four roles.
        /// </summary>
        public static List<NpcBase> GetSpecList(NpcAiController.NpcAiTypeE type)
        {
            List<NpcBase> list = null;
            if (type == NpcAiController.NpcAiTypeE.Cop)
                list = _instance._copNpcList;
            else if (type == NpcAiController.NpcAiTypeE.Doctor)
                list = _instance._doctorsNpcList;
            else if (type == NpcAiController.NpcAiTypeE.SWAT)
                list = _instance._swatNpcList;
            else if (type == NpcAiController.NpcAiTypeE.Mario)
                list = _instance._marioNpcList;

            return list;
        }

        public static List<NpcBase> GetSpecList()
        {
            // Builds a fresh list in cop, doctor, SWAT, Mario order; changing it does not touch
            // the role lists.
            var result = new List<NpcBase>();

            result.AddRange(_instance._copNpcList);
            result.AddRange(_instance._doctorsNpcList);
            result.AddRange(_instance._swatNpcList);
            result.AddRange(_instance._marioNpcList);
            return result;
        }

        public static void RemoveFromSpecList(NpcBase npc)
        {
            // The list is chosen from the NPC's current AI type, so an NPC whose type changed
            // after it was added is looked for in the wrong list and stays where it was.
            var list = GetSpecList(npc.StatusData.NpcAiType);
            if (list == null)
                return;

            list.RemoveAll(e => e == npc);
        }

        public static void SetPlayer(NpcBase playerNpc)
        {
            _instance._playerNpc = playerNpc;
        }

        public static void CanPlayerControll(bool state)
        {
            // The global control flag is set even when no player exists. The player's controller
            // is reset only when a player is registered.
            GameController.Instance.PlayerCanControll = state;
            if (GetPlayer() != null)
            {
                if (!state)
                {
                    GetPlayer().ResetControllerToZeroPos();
                }
                else
                {
                    GetPlayer().ResetControllerToDefaultPos();
                }
            }               
        }

        public static NpcBase CreateNpc(Vector2 position, GameObject npObj, NpcAiController.NpcAiTypeE npcAiType, ExternalBehavior startBeh, ExternalBehavior defaultBeh)
        {
            // The steps run in a fixed order: build from the prefab, parent, position, set the AI
            // type, then initialise the AI and its start and default behaviours, and finally
            // register.
            var newNpc = new NpcBase();

            newNpc.Init(npObj);

            // A prefab that gives no Clip is torn down right away, and null is returned without
            // registering or counting anything.
            if (newNpc.GetNpcCompsData().Clip == null)
            {
                newNpc.Destruct();
                return null;
            }

            Core.GameObjectManager.GOManager.SetParent(_instance._npcContainer, newNpc.GetNpcCompsData().Clip, false);
            newNpc.GetNpcCompsData().Clip.transform.localScale = new Vector3(1, 1, 1);
            // X and Y come from the argument, and Z is fixed at 90.
            newNpc.SetPostion(new Vector3(position.x, position.y, 90));

            NpcAiController.UpdateAiToType(newNpc, npcAiType);

            newNpc.BaseAiComp.Init(newNpc);
            newNpc.BaseAiComp.SetupBehaviours(startBeh, defaultBeh);
            newNpc.ActivateBodySearch();
            
            // Only ordinary killable citizens count toward the win counter; players, creatures and
            // special NPCs are left out.
            if (newNpc.StatusData.IsKillable && !newNpc.StatusData.IsPlayer && !newNpc.StatusData.IsCreature
                && !newNpc.StatusData.IsSpecial)
            {
                // The integer form of Random.Range excludes its upper bound, so this yields 0 or
                // 1, which is a 50% chance.
                newNpc.StatusData.AggressiveToDance = UnityEngine.Random.Range(0, 2) > 0;
                ChangeNpcCounter(1);
                newNpc.ParamsData.SetAffectedOnCounter(true);
            }

            Instance.AddToNpcTodict(newNpc);
            return newNpc;
        }

        /// <summary>
        /// Skips a null NPC, an NPC with no Clip, or a key that is already present. TryGetValue
        /// leaves npc null when the key is absent.
        /// </summary>
        private void AddToNpcTodict(NpcBase newNpc)
        {
            if (newNpc!= null && newNpc.GetNpcCompsData().Clip != null)
            {
                NpcBase npc;
                _instance._npcDictionary.TryGetValue(newNpc.GetinstId(), out npc);
                if (npc == null)
                {
                    _instance._npcDictionary.Add(newNpc.GetinstId(), newNpc);
                }
            }
        }

        /// <summary>
        /// When ignoreLoked is true, the pool is only unbusy targets; otherwise it is every target.
        /// Either way, only targets in one of the given areas count. It returns true once a target
        /// is drawn, even if that target's gameObject is null and nothing is assigned.
        /// </summary>
        public static bool SetNpcAreaTarget(NpcBase npc, bool ignoreLoked = false, params AreaManager.Areas[] areas)
        {
            List<TargetMono> validTargets;
            if (ignoreLoked)
            {
                validTargets = TargetController.GetUnbusyTargetsList().Where(mono => areas.Contains(mono.Location)).ToList();
            }
            else
            {
                validTargets = TargetController.GetAllTargets().Where(mono => areas.Contains(mono.Location)).ToList();
            }
            if (validTargets.Count > 0)
            {
                npc.AddLog("SetNpcAreaTarget");
                var target = validTargets[UnityEngine.Random.Range(0, validTargets.Count)];
                if (target.gameObject != null)
                {
                    TargetController.SetTargetNpc(target, npc);

                }
                return true;
            }
            // On failure, the current target is kept as the previous target.
            npc.SetPrevTarget(npc.GetCurrentTarget());
            return false;
        }

        public static int GetNpcCount()
        {
            // Counts every registered NPC, including dead ones. This differs from
            // GetLiveKillableNpcCount.
            if (_instance._npcDictionary != null)
            {
                return _instance._npcDictionary.Count;
            }
            return 0;
        }

        public static int GetLiveKillableNpcCount()
        {
            return Instance.NpcCount;
        }

        public static List<NpcBase> GetNpcList()
        {
            // Returns a snapshot copy, so callers can destruct NPCs while they iterate over it.
            return new List<NpcBase>(_instance._npcDictionary.Values);
        }

        public static void SpotAllNpc()
        {
            foreach (var keyValuePair in _instance._npcDictionary)
            {
                // Each dead body not yet reported is marked reported and covered, and its
                // colliders are turned off. Bodies already reported are left alone.
                if (keyValuePair.Value.StatusData.IsDead && !keyValuePair.Value.StatusData.IsReportedToCops)
                {
                    keyValuePair.Value.StatusData.IsReportedToCops = true;
                    keyValuePair.Value.StatusData.IsCovered = true;
                    SetCollidersActive(keyValuePair.Value, false);
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the NPC cannot gain suspicion; otherwise it
        /// applies the change and returns true.
        /// </summary>
        public static bool ChangeSuspicionVal(NpcBase target, int value)
        {
            if (NpcStatusDataController.CompareToStatus(target, NpcStatusDataController.StatusE.CanAddSuspicion))
            {
                int prevSuspVal = target.StatusData.SuspVal;
                target.StatusData.SuspVal += value;

                // A rise that crosses 80 from below stops at 80. For example, 70 plus 20 gives 80,
                // and 79 plus 30 gives 80, so reaching 100 takes a second rise that starts at 80
                // or above.
                if (prevSuspVal < 80 && target.StatusData.SuspVal > 80)
                    target.StatusData.SuspVal = 80;

                // For example, 80 plus 30 gives 110, which is stored as 100 with panic set. The
                // effect and the panic tree start only on the rise from below 100, not on later
                // hits while already maxed.
                if (target.StatusData.SuspVal >= 100)
                {
                    target.StatusData.SuspVal = 100;
                    target.StatusData.IsPanic = true;
                    if (prevSuspVal < 100)
                    {
                        StatusEffectController.AddUnique(target, StatusEffectData.EffectTidE.MaxSuspicious);
                        BehaviourController.LoadAndRunTree(target.BaseAiComp, BehaviourController.TreeBehE.SuspiciousPanicBeh);
                    }
                }
                else
                {
                    StatusEffectController.RemoveInTurn(target, StatusEffectData.EffectTidE.MaxSuspicious);
                    target.StatusData.IsPanic = false;
                }

                // The floor is applied after the panic check. A negative result has already
                // cleared panic before it is stored as 0.
                if (target.StatusData.SuspVal < 0)
                {
                    target.StatusData.SuspVal = 0;
                }

                return true;
            }

            return false;
        }

        public static List<NpcBase> GetSuspListNearPlayer()
        {
            // A player must be registered; the radius comes from the player's spot-bodies radius,
            // with a line-of-sight check and facing rules turned on.
            return GetNearbyNpcList(GetPlayer(), GetPlayer().ParamsData.GetSpotBodiesRadius(), 
                NpcStatusDataController.StatusE.CanAddSuspicion, true, true, 512);
        }

        public static void PointFingerToKiller(NpcBase target, NpcBase killer)
        {
            // Cops never point at a killer.
            if (target == null || killer == null || target.StatusData.IsCop)
                return;

            target.BaseAiComp.StartPointingTask(killer);
        }

        /// <summary>
        /// Returns null for any GameObject whose instance ID is not a registered key.
        /// </summary>
        public static NpcBase GetNpcFromObject(GameObject npcObj)
        {
            NpcBase npc = null;
            _instance._npcDictionary.TryGetValue(npcObj.GetInstanceID(), out npc);
            return npc;
        }

        /// <summary>
        /// Only an NPC that can be arrested is handled. Catching the player also raises the cop
        /// chase limit.
        /// </summary>
        public void ChangeCopCurrTarget(NpcBase npc)
        {
            if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeArrested))
            {
                if (npc.StatusData.IsPlayer)
                {
                    IncreaseCopChaseDifficulty();
                }

                // Once the player is the arrest target, later calls leave the target, the
                // handcuffs and the cop tree unchanged.
                if (GameController.Instance.PoliceArrestNpc != GetPlayer())
                {
                    if (GetCop() != null)
                    {
                        BehaviourController.LoadAndRunTree(GetCop().BaseAiComp, BehaviourController.TreeBehE.ArrestTargetBeh);
                    }

                    // Handcuffs are cleared on every registered NPC and then set on this one, so
                    // at most one registered NPC is handcuffed.
                    foreach (var valPair in _instance._npcDictionary.Values)
                    {
                        valPair.StatusData.IsHandcuffs = false;
                    }
                    npc.StatusData.IsHandcuffs = true;
                    GameController.Instance.SetPoliceArrestNpc(npc);
                }
            }
        }

        public static void KillNpc(NpcBase targetNpc)
        {
            if (targetNpc != null)
            {
                targetNpc.Kill();
            }
        }

        /// <summary>
        /// Updating the counter of npc after ot before killing. To win game you need to kill this count of citizens
        /// </summary>
        public static void ChangeNpcCounter(int value)
        {
            // After a game message has triggered, the counter is frozen and no win can fire.
            if (GameController.Instance.GameMessageTriggered)
            {
                return;
            }

            _instance.NpcCount += value;

            // Any negative value records one kill through AddKilled, whatever its size. A positive
            // value adds to the displayed total instead.
            if (value < 0)
            {
                GameController.Instance.AddKilled();
            }
            else
            {
                ScoreGui.IncreaseTotalNpcCountAndUpdateGui(value);
            }

            GameController.Instance.MainScreenScore.UpdateScore();
            // Reads the player's status, so SetPlayer must have been called. For example, a count
            // of 1 and a value of -1 gives 0, and the game is won if the player is alive.
            if (_instance.NpcCount <= 0 && !_instance._playerNpc.StatusData.IsDead)
            {
                GameController.Instance.WinGame();
            }
        }

        public static bool IsSomeoneCallingCops()
        {
            var rest = false;
            foreach (var npcBase in _instance._npcDictionary.Values)
            {
                if (NpcStatusDataController.CompareToStatus(npcBase, NpcStatusDataController.StatusE.IsCallingCops))
                {
                    return true;
                }
            }
            return rest;
        }

        public static bool PropperDirection(NpcBase npc, Vector2 position)
        {
            // An unflipped NPC faces positive x, and a flipped one faces negative x. A position
            // with exactly the same x counts as not in front.
            return (position.x > npc.GetNpcCompsData().Clip.transform.position.x && !npc.StatusData.IsFlipped) ||
                 (position.x < npc.GetNpcCompsData().Clip.transform.position.x && npc.StatusData.IsFlipped);
        }

        public static void SetNpcAnyTarget(NpcBase npc)
        {
            // Draws from all targets, including busy or locked ones, and needs at least one target
            // to exist.
            int rand = UnityEngine.Random.Range(0, TargetController.GetAllTargetsCount());
            var target = TargetController.GetAllTargets()[rand];
            TargetController.SetTargetNpc(target, npc);
        }

        public static void SetNpcTarget(NpcBase npc, Vector2 postion)
        {
            npc.AddLog("SetNpcTarget controller");
            // Builds a new target at the given point with Z set to 0 on every call.
            var targetData = new TargetSpawnerData();
            targetData.Position = new Vector3(postion.x, postion.y, 0);
            var target = TargetController.CreateTarget(targetData);
            TargetController.SetTargetNpc(target, npc);
        }

        public static bool SetNpcRandomTarget(NpcBase npc)
        {
            // Picks uniformly among unbusy targets; on failure it keeps the current target as the
            // previous one.
            List<TargetMono> validTargets = TargetController.GetUnbusyTargetsList();
            if (validTargets.Count > 0)
            {
                npc.AddLog("SetRandomTarget");
                var target = validTargets[UnityEngine.Random.Range(0, validTargets.Count)];
                if (target.gameObject != null)
                {
                    TargetController.SetTargetNpc(target, npc);

                }
                return true;
            }
            npc.SetPrevTarget(npc.GetCurrentTarget());
            return false;
        }

        public static bool SetNpcAnotherAreaTarget(NpcBase npc, bool ignoreLoked = false)
        {
            // Takes only targets outside the NPC's current area; ignoreLoked chooses between the
            // unbusy pool and all targets, as in SetNpcAreaTarget.
            AreaManager.Areas area = npc.GetArea();
            List<TargetMono> validTargets;
            if (ignoreLoked)
            {
                validTargets = TargetController.GetUnbusyTargetsList().Where(e => e.Location != area).ToList();
            }
            else
            {
                validTargets = TargetController.GetAllTargets().Where(e => e.Location != area).ToList();
            }
            if (validTargets.Count > 0)
            {
                npc.AddLog("SetAnotherAreaTarget");
                var target = validTargets[UnityEngine.Random.Range(0, validTargets.Count)];
                if (target.gameObject != null)
                {
                    TargetController.SetTargetNpc(target, npc);

                }
                return true;
            }
            npc.SetPrevTarget(npc.GetCurrentTarget());
            return false;
        }

        public static void PlayCharDialog(NpcBase npc, string text, bool isFlood = false, int filterDelay = 0)
        {
            if (npc == null)
            {
                return;
            }

            // A flood message is dropped when the NPC is more than 100 units from the player;
            // without a player, it is always allowed.
            if (isFlood && GetPlayer() != null && Vector3.Distance(npc.GetReyCastPosition(), GetPlayer().GetReyCastPosition()) > 100f)
            {
                return;
            }

            // Shows the text only if at least filterDelay frames have passed since the last shown
            // text or sound. For example, with a delay of 30 after frame 100, frame 120 is skipped
            // and frame 130 shows it. A delay of 0 always passes.
            if (Time.frameCount - _instance._dialogFilter >= filterDelay)
            {
                _instance._dialogFilter = Time.frameCount;
                npc.GetDialogController().ShowDialogTextAndRemoveOnTimer(text, 60);
            }
        }

        public static void PlaySoundDialog(NpcBase npc, string[] sounds, bool isFlood, int filterDelay = 0, bool loop = false)
        {
            if (npc == null)
            {
                return;
            }

            if (isFlood && GetPlayer() != null && Vector3.Distance(npc.GetReyCastPosition(), GetPlayer().GetReyCastPosition()) > 100f)
            {
                return;
            }

            if (Time.frameCount - _instance._dialogFilter >= filterDelay)
            {
                _instance._dialogFilter = Time.frameCount;
                var i = UnityEngine.Random.Range(0, sounds.Length);
                // Each entry in sounds must be the name of a public AudioController field holding
                // a string array; that field is read by reflection from the AudioController
                // instance.
                string[] chosenSound = (string[]) typeof(AudioController).GetField(sounds[i]).GetValue(AudioController.Instance);
                AudioController.Instance.PlayAudio(chosenSound, AudioController.ChannelTypeE.Effects, loop, false);
                // The sound is placed at the NPC's clip position and tied to that clip.
                AudioController.Instance.SetSoundProps(
                    chosenSound, npc.GetNpcCompsData().Clip.transform.position, 100f, 50f, npc.GetNpcCompsData().Clip);
            }
        }

        public static bool SetNpcTarget(NpcBase npc, GameObject target, bool ignoreBusy = false, bool ignoreLocked = true, AreaManager.Areas area = AreaManager.Areas.All, int maskRadius = 0)
        {
            // A GameObject that is not a known target gives null, which the filter rejects.
            TargetMono tar = TargetController.GetTargetFromObject(target);
            if (FilterNpcTarget(tar, npc, ignoreBusy, ignoreLocked, area, maskRadius))
            {
                TargetController.SetTargetNpc(tar, npc);
                return true;
            }
            return false;
        }

        public static bool SetNpcTarget(NpcBase npc, string label, bool ignoreBusy = false, bool ignoreLocked = true, AreaManager.Areas area = AreaManager.Areas.All, int maskRadius = 0)
        {
            // Every target with the label is filtered, and one is drawn uniformly from those that
            // pass. A missing label gives false.
            List<TargetMono> targets = TargetController.GetTargetListByLabel(label);
            var list = new List<TargetMono>();

            if (targets != null)
            {
                foreach (TargetMono tar in targets)
                {
                    if (FilterNpcTarget(tar, npc, ignoreBusy, ignoreLocked, area, maskRadius))
                    {
                       list.Add(tar);
                    }
                }
            }
            
            if (list.Count > 0)
            {
                TargetController.SetTargetNpc(list[UnityEngine.Random.Range(0, list.Count)], npc);
                return true;
            }            

            return false;
        }

        /// <summary>
        /// With the defaults, locked targets pass but busy ones do not. A maskRadius of 0 turns off
        /// the distance check, and Areas.All accepts any location.
        /// </summary>
        private static bool FilterNpcTarget(TargetMono tar, NpcBase npc, bool ignoreBusy = false, bool ignoreLocked = true, AreaManager.Areas area = AreaManager.Areas.All, int maskRadius = 0)
        {
            if (tar == null)
            {
                return false;
            }

            if (tar.IsMasked())
            {
                return false;
            }

            // For example, with maskRadius 10, a target 12 units away is rejected and the distance
            // is logged on the NPC.
            if (maskRadius > 0
                && Mathf.Abs(Vector2.Distance(npc.GetNpcCompsData().Clip.transform.position, tar.transform.position)) > maskRadius)
            {
                npc.AddLog("" + Vector2.Distance(npc.GetNpcCompsData().Clip.transform.position, tar.transform.position));
                return false;
            }

            if (tar.Locked && !ignoreLocked)
            {
                return false;
            }

            if (tar.IsBusy && !ignoreBusy)
            {
                return false;
            }
            if (area != AreaManager.Areas.All && tar.Location != area)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns the character controller and box colliders on or off together, skipping any that
        /// are missing.
        /// </summary>
        public static void SetCollidersActive(NpcBase npc, bool active)
        {
            if (npc != null)
            {
                if (npc.GetNpcCompsData().CharController != null)
                {
                    npc.GetNpcCompsData().CharController.enabled = active;
                }

                if (npc.GetNpcCompsData().BoxColliders != null)
                {
                    npc.GetNpcCompsData().BoxColliders.enabled = active;
                }
            }
        }

        public static NpcBase GetCop()
        {
            // Returns the first cop in list order that is not dead, or null when none are alive.
            return _instance._copNpcList.FirstOrDefault(e => !NpcStatusDataController.CompareToStatus(e, NpcStatusDataController.StatusE.IsDead));
        }

        public static NpcBase GetPlayer()
        {
            return _instance._playerNpc;
        }

        public static int GetPlayerId()
        {
            var player = GetPlayer();
            if (player != null && player.GetNpcCompsData().Clip != null)
            {
                return player.GetNpcCompsData().Clip.GetInstanceID();
            }
            // Returns 0 when there is no player or the player has no Clip.
            return 0;
        }

        public static void DestructNpc(NpcBase npc)
        {
            if (npc == null)
            {
                return;
            }
            // First destructs, recursively, every NPC whose AI component lies under this NPC's
            // Face, so that they also leave the dictionary.
            var childAis = new List<NpcBaseAi>();
            childAis.AddRange(npc.Face.GetComponentsInChildren<NpcBaseAi>());
            childAis.ForEach(e =>
                DestructNpc(e.Npc)
            );

            _instance._npcDictionary.Remove(npc.GetinstId());

            // NPCs whose AI lies under the clip are destructed here without being removed from the
            // dictionary; if that includes this NPC itself, it is destructed twice.
            var aiComps = npc.GetNpcCompsData().Clip.GetComponentsInChildren<NpcBaseAi>();
            foreach (var comp in aiComps)
            {
                if (comp != null)
                {
                    if (comp.Npc != null)
                    {
                        comp.Npc.Destruct();
                    }
                }
            }
            npc.Destruct();
        }

        /// <summary>
        /// Role lists, the player reference and NpcCount are not reset here.
        /// </summary>
        public static void DestroyAllNpc()
        {
            foreach (var keyPairVal in Instance._npcDictionary)
            {
                keyPairVal.Value.Destruct();
            }
            _instance._npcDictionary.Clear();
        }

        public static NpcBase GetBodytoPick()
        {
            NpcBase result = null;
            var npcList = _instance._npcDictionary.Values;
            foreach (var npc in npcList)
            {
                // Returns the first match in dictionary enumeration order, or null.
                if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBePickedByPlayer) &&
                    npc.StatusData.ShowPickSign)
                {
                    result = npc;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Starts from colliders in a sphere around the source clip and keeps registered NPCs that
        /// match compareStatus. Line of sight and facing checks apply only when their flags are
        /// set. A null source gives an empty list.
        /// </summary>
        public static List<NpcBase> GetNearbyNpcList(NpcBase fromNpc, float radius,
                NpcStatusDataController.StatusE compareStatus, bool rayCast = false, bool processSpot = false, int layerIndexData = 512)
        {
            List<NpcBase> rezult = new List<NpcBase>();

            if (fromNpc == null)
            {
                return rezult;
            }

            var colliders = Physics.OverlapSphere(fromNpc.GetNpcCompsData().Clip.transform.position, radius, layerIndexData);

            var isRayHit = true;
            var isSpotted = true;

            for (int i = 0; i < colliders.Length; i++)
            {
                fromNpc.AddLog(colliders[i].gameObject.name);
                // Skips the source NPC's own collider.
                if (Core.GameObjectManager.GOManager.Equals(fromNpc.GetNpcCompsData().Clip.gameObject, colliders[i].gameObject))
                {
                    continue;
                }

                NpcBase npc = NpcController.GetNpcFromObject(colliders[i].gameObject);
                if (NpcStatusDataController.CompareToStatus(npc, compareStatus))
                {
                    if (rayCast)
                    {
                       isRayHit = RaycastHelper.RaycastPingOneObject(
                        fromNpc.GetReyCastPosition(), npc.GetReyCastPosition(), colliders[i].transform, 6656);
                    }

                    if (processSpot)
                    {
                        // Anything closer than 15 units is always spotted. Farther away, a
                        // standing or walking source sees only what lies on its facing side; any
                        // other animation, or no clip, counts as spotted. For example, at 20
                        // units, an unflipped standing source misses an NPC to its left.
                        isSpotted = Vector2.Distance(fromNpc.GetReyCastPosition(), npc.GetReyCastPosition()) < 15;
                        if (!isSpotted)
                        {
                            isSpotted = true;
                            if (fromNpc.GetNpcCompsData().AnimatorComp.CurrentClip != null)
                            {
                                if (fromNpc.GetNpcCompsData().AnimatorComp.CurrentClip.name == NpcBase.AnimationTypeE.Stand.ToString() ||
                                     fromNpc.GetNpcCompsData().AnimatorComp.CurrentClip.name == NpcBase.AnimationTypeE.Walk.ToString())
                                {
                                    isSpotted = PropperDirection(fromNpc, npc.GetReyCastPosition());
                                }
                            }
                        }
                    }
                    if (isSpotted && isRayHit)
                        rezult.Add(npc);
                }
            }

            return rezult;
        }

        /// <summary>
        /// Dead bodies that were reported but not covered become unreported; bodies covered by
        /// SpotAllNpc stay reported.
        /// </summary>
        public void SetAllNpcUnreported()
        {
            foreach (var npc in _instance._npcDictionary.Values)
            {
                if (npc.StatusData.IsDead && npc.StatusData.IsReportedToCops && !npc.StatusData.IsCovered)
                {
                    npc.StatusData.IsReportedToCops = false;
                }
            }
        }

        public void TakeItemFromMerchant()
        {
            foreach (var npc in _instance._npcDictionary.Values)
            {
                // Every living, non-static, non-stunned merchant runs the merchant-finish tree.
                if (!npc.StatusData.IsDead && !npc.StatusData.IsStatic && !npc.StatusData.IsStuned
                    && npc.BaseAiComp.IsMerchant())
                {
                    BehaviourController.LoadAndRunTree(npc.BaseAiComp, BehaviourController.TreeBehE.ItemMerchantFinish);
                }
            }
        }

        public static List<NpcBase> GetRandomNpcList(int max = 0)
        {
            var result = new List<NpcBase>();

            foreach (var npc in _instance._npcDictionary.Values)
            {
                if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanSeeOtherNpc))
                {
                    // max 0 means no limit; otherwise the first max eligible NPCs are taken in
                    // dictionary enumeration order.
                    if ((max > 0 && result.Count < max) || max == 0)
                    {
                        result.Add(npc);
                    }
                }
            }
            return result;
        }

        public static List<NpcBase> GetNpcListByNamePart(string namePart)
        {
            var result = new List<NpcBase>();

            foreach (var npc in _instance._npcDictionary.Values)
            {
                // Keeps NPCs that can see others and whose clip name starts with namePart.
                var canSeeOtherNpc = NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanSeeOtherNpc);
                if (canSeeOtherNpc && npc.ClipNameStartsWith(namePart))
                {
                    result.Add(npc);
                }
            }
            return result;
        }
        #endregion
        #region Test Methods

        public static void TeleportNpc(NpcBaseAi ai)
        {
            var tele1 = TargetController.GetTargetByLabel("Teleport1");
            var tele2 = TargetController.GetTargetByLabel("Teleport2");

            var tele1Dis = Vector2.Distance(ai.Npc.GetNpcCompsData().Clip.transform.position, tele1.transform.position);
            var tele2Dis = Vector2.Distance(ai.Npc.GetNpcCompsData().Clip.transform.position, tele2.transform.position);
            // Moves the NPC to the farther teleport target. For example, 3 units from Teleport1
            // and 8 from Teleport2 moves it to Teleport2; a tie goes to Teleport1.
            if (tele2Dis > tele1Dis)
            {
                ai.Npc.GetNpcCompsData().Clip.transform.position = tele2.transform.position;
            }
            else
            {
                ai.Npc.GetNpcCompsData().Clip.transform.position = tele1.transform.position;
            }
        }
        #endregion
    }
}
