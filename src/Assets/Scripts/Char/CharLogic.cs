/*
 * Drives the player character once it is initialised: Init registers four per-frame callbacks with
 * FrameCreator, and Destruct removes the same four. UpdateControll first refreshes the input flags
 * through StateUpdate. It then runs exactly one movement or action branch in a fixed priority
 * order, followed by the independent use, pick-body and debug actions. NpcInteractionsUpdate runs
 * a throttled scan over all NPCs that sets their on-screen markers and records the nearest
 * pickable body. It reads the _aiming flag that StateUpdate writes. SearchUObjectInRange picks one
 * usable scene object per frame and shows the matching status-bar hint, and UpdateCameraPosition
 * keeps the camera inside fixed level bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Weapons;
using Pathfinding;
using UnityEngine;

namespace Assets.Scripts.Char
{
    /// <summary>
    /// Класс персонажа игрока
    /// </summary>
    public class CharLogic : NpcBaseAi {
        #region Константы

        //"Константы"
        public const int PICK_UP_BODY_RANGE = 15;
        /// <summary>
        /// ProcessDance compares its per-frame dance counter against this value, so a dance only
        /// summons a watcher after 100 consecutive dancing frames.
        /// </summary>
        public const int MASSACRE_TIMEOUT = 100;

        #endregion Константы

        #region Поля

        /// <summary>
        /// NpcInteractionsUpdate counts calls up to this value before scanning, so with 10 the full
        /// scan runs on every 11th call.
        /// </summary>
        private int _npcInteractionMax = 10;
        private int _uObjectUsabilityRadius = 100;
        // Camera field.
        public float minCameraPositionX = 214f;
        public float maxCameraPositionX = 427f;
        /// <summary>
        /// UpdateCameraPosition clamps the camera to these bounds; with the defaults, a character
        /// at (500, 100) puts the camera at (427, 120).
        /// </summary>
        public float minCameraPositionY = 120f;
        public float maxCameraPositionY = 240f;

        /// <summary>
        /// Movement goes through this controller's Move; Init reuses an existing one on the clip or
        /// adds one.
        /// </summary>
        private CharacterController _pers;

        /// <summary>
        /// Holds the clip position from the last walking frame, so MovementManagement can measure
        /// how far the character moved since then.
        /// </summary>
        private Vector3 _deltaTranslate = Vector3.zero;

        /// <summary>
        /// Stays false when Init finds no clip, and UpdateControll does nothing while it is false.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// These flags are overwritten every frame by StateUpdate from CharController input; they
        /// hold no state across frames except where a method reads them before StateUpdate runs.
        /// </summary>
        private bool _dance;
        private bool _attack;
        private bool _aiming;
        private bool _sprint;
        private bool _walk;
        private bool _stand;
        private bool _use;
        private bool _pickBody;
        private bool _useItem;
        private bool _killAll;
        private bool _printAlive;

        private float _hor;
        private float _vert;

        /// <summary>
        /// Call counter for the NpcInteractionsUpdate throttle; it is reset to 0 each time a scan
        /// runs.
        /// </summary>
        private int _npcInteraction;
        /// <summary>
        /// Counts consecutive dancing frames; it is reset when the dance input is released or when
        /// a watcher has been summoned.
        /// </summary>
        private int _danceTimerCnt;

        /// <summary>
        /// Cleared at the start of every NpcInteractionsUpdate scan and set to the first NPC in the
        /// list that meets the pick-up conditions.
        /// </summary>
        private NpcBase bodyToPick; // Тело которое будет поднято
        private NpcBase spotedBody;

        /// <summary>
        /// Init replaces these keys with their translated, upper-cased text; pickUpBody is the text
        /// shown in the body-interaction hint.
        /// </summary>
        private static string pickUpBody = "pick up body";
        private static string activate = "activate";

        #endregion Поля

        public override void Init(NpcBase npc)
        {            
            base.Init(npc);

            // Without a clip the method returns before setting _isInit or registering any
            // callback, so the character never reacts to input.
            if (Npc.GetNpcCompsData().Clip == null)
                return;

            Npc.ParamsData.IsCharController = true;
            _pers = Npc.GetNpcCompsData().Clip.GetComponent<CharacterController>();
            if (_pers == null)
                _pers = Npc.GetNpcCompsData().Clip.AddComponent<CharacterController>();

            Npc.SetHighLight(true);

            _isInit = true;

            Npc = npc;
            //Init code controller
            CharController.Init();
            CharLogic.pickUpBody = Lang.Transl(pickUpBody).ToUpper();
            CharLogic.activate = Lang.Transl(activate).ToUpper();

            CharController.keyPressSequence = string.Empty;

            // Destruct removes exactly these four callbacks, so any callback added here must also
            // be removed there.
            FrameCreator.AddNormal(this.NpcInteractionsUpdate);
            FrameCreator.AddNormal(this.SearchUObjectInRange);
            FrameCreator.AddNormal(this.UpdateControll);
            FrameCreator.AddNormal(CharController.UpdateCode);
        }

        public void SearchUObjectInRange()
        {
            // All in-range flags and hints are cleared first, so only what this frame finds is
            // marked or shown.
            UObjectsController.ResetPlayerInRangeForAll();

            GameController.Instance.GetStatusBarConroller().HideIteractionSign();
            GameController.Instance.GetStatusBarConroller().HideItemSign();
            // Returning here also skips CheckItems, so item hints stay hidden while the player
            // cannot use objects.
            if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject))
                return;

            Vector3 compareToPos = Npc.GetReyCastPosition();
            
            // Collects colliders on the given layer mask within the character's search radius
            // around its ray-cast point.
            Collider[] arrayCollider = Physics.OverlapSphere(compareToPos, Npc.ParamsData.SearchUseObjectRadius, 256);
            UObjectBase finded = null;
            //Ищем использующийся с ключом объект, либо обычный объект
            for (int i = 0; i < arrayCollider.Length; i++)
            {
                UObjectBase tmpUObj = UObjectsController.GetUObjFromObject(arrayCollider[i].gameObject);
                if (tmpUObj == null)
                    continue;
 
                // An object qualifies if it is closer than 10 units in 2D or if the ray ping
                // reaches it; the first usable match in collider order wins, so ties are not
                // broken by distance.
                bool otherTest = Vector2.Distance(tmpUObj.GetReyCastPosition(), Npc.GetReyCastPosition()) < 10;
                bool test = RaycastHelper.RaycastPingOneObject(compareToPos, tmpUObj.GetReyCastPosition(), arrayCollider[i].transform, 2304);
                if (tmpUObj.CanBeUsed() && (otherTest || test) ) {
                    finded = tmpUObj;
                    break;
                }
            }
            //Сработал найденный объект
            if (finded != null)   {
                // Without CanUseTraps only doors can be used, and returning here also skips
                // CheckItems for this frame.
                if (!Npc.StatusData.CanUseTraps && !UObjectsController.CompareToStatus(finded, UObjectsController.UObjStatus.door))
                    return;
                finded.IsPlayerInRange = true;
                // Trigger objects are flagged as in range but show no hint.
                if (!finded.IsTrigger)   {

                    //Показываем сообщения о том что есть объекты в радиусе
                    if (Npc.StatusData.CarriedBody != null ) {
                        // While a body is carried, objects whose weapon hides bodies show the body
                        // hint instead of the general interaction hint.
                        if (finded.GetWeapon().WeaponType.Equals(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody)
                        || finded.GetWeapon().WeaponType.Equals(Weapon.WeaponTypeE.HideBody)) {

                            GameController.Instance.GetStatusBarConroller().HideIteractionSign();
                            GameController.Instance.GetStatusBarConroller().ShowIteractionBodySign(finded.StatusBarText);
                        } else {
                            GameController.Instance.GetStatusBarConroller().ShowIteractionSign(finded.StatusBarText);
                        }
                    } else {
                        GameController.Instance.GetStatusBarConroller().ShowIteractionSign(finded.StatusBarText);
                    }
                }
            }

            CheckItems();
        }
#region Actions

        /// <summary>
        /// Поднять тело
        /// </summary>
        public void PickBodyInRange() {
            // One input toggles two opposite actions: it picks up a body when one is available,
            // and otherwise hides or drops the carried body.
            if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject))
                return;

            // The candidate comes from NpcController, not from the bodyToPick field set by the
            // interaction scan.
            NpcBase bodyNpc = NpcController.GetBodytoPick();
            //Проверка на подъем тела
            if (bodyNpc != null)    {
                if (NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.PlayerCanPickBody)) {
                    PickBodyActByPlayer(bodyNpc);
                    // A living body that is picked up starts no blood counter and does not reveal
                    // the hide-body traps.
                    if (bodyNpc.StatusData.IsDead) {
                        bodyNpc.StartBloodSpillCounter();
                        UObjectsController.ShowHideBodyTraps(true);
                    }
                }
            } else    {
                //Проверка на убийство и сокрытие тела
                int badyCount = UseKillAndHideBodyInRange();
                //Запускать анимацию опускания тела только если не было использовано КилЭндХайд
                if (badyCount == 0)    {
                    // This runs only when no kill-and-hide object was used, so the drop animation
                    // never plays on top of a hide action.
                    LieDownBodyAndRestoreSpeed();
                    UObjectsController.ShowHideBodyTraps(false);
                }
            }
        }
        /// <summary>
        /// Используем объекты в радиусе
        /// </summary>
        /// <returns></returns>
        public int UseInRange() {
            // Returns how many objects were used, and 0 when the player is currently not allowed
            // to use objects.
            if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject))
                return 0;
            //Проверяем все обекты которые можно использовать в радиусе
            int counter = UObjectsController.UseAllInRange();
            // Using nothing also hides the hide-body trap markers that PickBodyInRange shows.
            if (counter == 0) {
                UObjectsController.ShowHideBodyTraps(false);
            }
            return counter;
        }

        /// <summary>
        /// Works like UseInRange but only triggers kill-and-hide-body objects; PickBodyInRange
        /// relies on the returned count to decide whether to drop the body.
        /// </summary>
        public int UseKillAndHideBodyInRange() {
            if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject))
                return 0;
            //Проверяем все обекты которые можно использовать в радиусе
            int counter = UObjectsController.UseAllKillAndHideBodyInRange();
            if (counter == 0) {
                UObjectsController.ShowHideBodyTraps(false);
            }
            return counter;
        }

        #endregion Actions

        private void UpdateControll()  {
            // Type signs are hidden every frame, and the aiming branch below shows them again for
            // as long as aiming is held.
            UObjectsController.HideAllTypeSign();
            // The win star is switched off at the start of each frame unless the game is won; the
            // dance branch switches it back on in the same frame.
            if (!GameController.Instance.IsWinGame) {
                Npc.ActivateWinStar(false);
            }

            // Sprinting is cleared before the early exit, so a blocked, stunned or exhausted
            // player never counts as sprinting.
            Npc.StatusData.IsSprinting = false;

            bool wasWalkingFlagOnThisFrame = false;

            if (!_isInit || Npc == null || Npc.GetNpcCompsData().AnimatorComp == null || !GameController.Instance.PlayerCanControll
                || Npc.StatusData.IsDead || GameController.Instance.Paused || GameController.Instance.IgnoreControllCheck || Npc.StatusData.IsStuned || Npc.StatusData.IsExhausted) {
                // The ignore flag is one-shot: any exit through this block clears it, so setting
                // it skips a single frame of control.
                GameController.Instance.IgnoreControllCheck = false;
                if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman)
                    Npc.StartSawFlaresEmmiter(false);
                return;
            }

            // _sprint and _walk still hold last frame's input at this point, because StateUpdate
            // runs only further down.
            Npc.StatusData.IsSprinting = _sprint;

            // Standing still adds SprintRecover and walking without sprint adds the slower
            // recovery; sprinting adds neither and instead gets SprintRun in the walk branch.
            if (!_walk) {
                StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SprintRecover);
            } else {
                if (!_sprint) {
                    StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SprintSlowRecover);
                }
            }

            StateUpdate();

            #region attack

            // The branches are exclusive and checked in order: attack, aiming, dance without a
            // body, item use, walk, stand. For example, holding walk while aiming does not move
            // the character.
            if (_attack) {
                if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Girl)
                    GirlAttackAction();
                else
                    RegularAttackAction();
            }
            #endregion attack
            #region aiming
            else if (_aiming) {
                StandAction();
                UObjectsController.ShowAllTypeSign();
            }

            #endregion aiming

            #region dance

            else if (_dance && Npc.StatusData.CarriedBody == null) {
                ProcessDance();
                Npc.ActivateWinStar(true);
            }

            #endregion dance

            #region use Item
            else if (_useItem) {
                UseInventoryItem();
            }

            #endregion

            #region walk

            else if (_walk) {
                if (_sprint) {
                    StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SprintRun);
                }

                // Without this flag, the carried body's animator is stopped after the chain, so
                // the body animates only while the player walks.
                wasWalkingFlagOnThisFrame = true;

                Npc.SetHighLight(false);
                if (Npc.StatusData.IsMassacreMode) {
                    Npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk2);
                } else {
                    Npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
                }

                MovementManagement();

                if (Npc.StatusData.CarriedBody != null) {
                    Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.PickedLoop);
                }
            }

            #endregion walk

            else {
                StandAction();
            }

            // These actions run outside the branch chain, so a use or pick-up can happen in the
            // same frame as walking or attacking.
            if (_use) {
                UseInRange();
                Npc.SetHighLight(false);
            }

            if (_pickBody) {
                PickBodyInRange();
            }

            if (_killAll) {
                KillAll();
            }

            if (_printAlive) {
                PrintAlive();
            }

            if (!wasWalkingFlagOnThisFrame)   {

                if (Npc.StatusData.CarriedBody != null) {
                    Npc.StatusData.CarriedBody.GetNpcCompsData().AnimatorComp.Stop();
                }
            }
           
           
            // Flares run only for the Woodman while the current clip is named Walk; the Walk2 clip
            // used in massacre mode does not count.
            Npc.StartSawFlaresEmmiter(Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman &&
               Npc.GetNpcCompsData().AnimatorComp.CurrentClip != null && Npc.GetNpcCompsData().AnimatorComp.CurrentClip.name == NpcBase.AnimationTypeE.Walk.ToString());
        }

        private void GirlAttackAction() {
            // Returns while any attack clip is playing, so holding the key does not restart the
            // attack every frame.
            if (Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack") || Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack2")
                || Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack3") || Npc.GetNpcCompsData().AnimatorComp.IsPlaying("LowKick"))
                return;

            // A victim that can be stunned gets the low kick; any other target falls back to the
            // regular attack.
            NpcBase victim = DamageController.AvailableVictim(Npc.CurrWeapon, Npc.GetReyCastPosition(), Npc);
            if (NpcStatusDataController.CompareToStatus(victim, NpcStatusDataController.StatusE.CanBeStunned)) {
                Npc.LaunchAnimation(NpcBase.AnimationTypeE.LowKick);
                // Damage is applied on the animation event, not on the key press. The handler
                // swaps in a stun weapon just for this hit, adds 35 suspicion to the victim, puts
                // the previous weapon back and clears itself so it fires only once.
                Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) => {
                    Weapon prevWeapon = Npc.CurrWeapon;
                    NpcController.ChangeSuspicionVal(victim, 35);
                    Npc.CurrWeapon = new Weapon(Weapon.WeaponTypeE.GirlStunAttack);
                    AttackAction();
                    Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
                    Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
                    Npc.CurrWeapon = prevWeapon;
                };
                Npc.SetHighLight(false);
            } else {
                RegularAttackAction();
            }
        }

        private void RegularAttackAction() {
            if (Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack") || Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack2")
                || Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack3") || Npc.GetNpcCompsData().AnimatorComp.IsPlaying("LowKick"))
                return;

            string animString = NpcBase.AnimationTypeE.Attack.ToString();
            // Random.Range with integer bounds returns 0 or 1, so the Woodman uses Attack3 on
            // about half of the attacks.
            if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman && UnityEngine.Random.Range(0, 2) > 0)
                animString = NpcBase.AnimationTypeE.Attack3.ToString();
            // The string round-trip always yields either Attack or Attack3.
            NpcBase.AnimationTypeE attackAnimType = (NpcBase.AnimationTypeE)Enum.Parse(typeof(NpcBase.AnimationTypeE), animString);
            Npc.LaunchAnimation(attackAnimType);
            // The hit lands only when the clip raises its event, and the handler clears itself
            // afterwards, so each animation deals damage once.
            Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) => {
                AttackAction();
                Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
                Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
            };
            Npc.SetHighLight(false);
        }

        private void AttackAction() {
            // Выполняем удар (реализован в классе Damage
            DamageController.PlayDamageInPosition(Npc.GetReyCastPosition(), Npc.CurrWeapon, Npc);

            // Если есть жертва удара

            if (Npc.CurrWeapon.LastVictim != null) {
                // The reactions below are exclusive and checked in order, so a cop killed by the
                // hit changes the cops' target but fires no kill trigger, achievement or scream.
                Npc.AddLog(Npc.CurrWeapon.LastVictim.GetNpcCompsData().Clip.name);

                // lastVictim был копом? тогда копы переключаются на игрока
                if (Npc.CurrWeapon.LastVictim.StatusData.IsCop) {
                    Npc.AddLog("Change cop curr target to us");
                    NpcController.Instance.ChangeCopCurrTarget(NpcController.GetPlayer());
                } else if (Npc.CurrWeapon.LastVictim.StatusData.IsSpecial 
                    && !Npc.CurrWeapon.LastVictim.StatusData.IsDead 
                    && !Npc.CurrWeapon.LastVictim.StatusData.IsBodyguard 
                    && !Npc.CurrWeapon.LastVictim.StatusData.IsStuned) {
                    //Особенный не умер от удара и не телохранитель? Запускаем дерево реакции на ударившего
                    Npc.AddLog("Launch kick reaction to all special");
                    // The aggressive-witness tree receives the player's AI as its only target,
                    // wrapped in a list because the tree variable is set as a list.
                    BehaviourController.LoadAndRunTree(Npc.CurrWeapon.LastVictim.BaseAiComp, BehaviourController.TreeBehE.AggressiveWitness);
                    var targetList = new List<NpcBaseAi>();
                    targetList.Add(Npc.BaseAiComp);
                    Npc.CurrWeapon.LastVictim.BaseAiComp.BehaviourTree.SetVariableValue("Target", targetList);
                } else if (
                    Npc.CurrWeapon.WeaponType == Weapon.WeaponTypeE.HibernationAttack
                    ) {
                    // Only ordinary, idle, unalerted NPCs that are not carrying anyone react to a
                    // hibernation hit.
                    List<NpcBase> peopleList =
                            NpcController.GetNpcList()
                                .Where(
                                    npc =>
                                        !npc.StatusData.IsArrested && !npc.StatusData.IsDrunkSleep &&
                                        !npc.StatusData.IsStuned && !npc.StatusData.IsCallingCops &&
                                        !npc.StatusData.IsPlayer && !npc.StatusData.IsAlerted &&
                                        !npc.StatusData.IsStatic && !npc.StatusData.IsDead &&
                                        !npc.StatusData.IsSpecial && npc.StatusData.CarryingNpc == null)
                                .ToList();
                    //Не сработает на дистанции дальше 50
                    peopleList.RemoveAll(
                        npc =>
                            Vector3.Distance(npc.GetNpcCompsData().Clip.transform.position,
                                Npc.GetNpcCompsData().Clip.transform.position) > 50);
                    peopleList.ForEach(npc => {
                        npc.BaseAiComp.ReactionOnKiller(Npc);
                    });
                } else if (Npc.CurrWeapon.KilledCount > 0) {

                    // Runs only when the hit killed at least one victim: it plays the kill light,
                    // fires the kill trigger and achievement, and plays the victim's scream at the
                    // player's position.
                    AlienFXLightsController.Instance.PlayKillLight();
                    //Событие триггера
                    TriggerController.Instance.ProcessTriggerListener("kill", string.Empty, 1);
                    AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill);
                    AudioController.Instance.PlayAudio(Npc.CurrWeapon.LastVictim.GetVictimScream(), AudioController.ChannelTypeE.Effects, false, false);
                    AudioController.Instance.SetSoundProps(Npc.CurrWeapon.LastVictim.GetVictimScream(), Npc.GetNpcCompsData().Clip.transform.position, 100, 50);
                }
            }
        }

        private void StandAction() {
            // For a ninja next to a wall, CheckHideNinja has already started the Special
            // animation, so Stand is skipped below to keep it playing.
            CheckHideNinja();

            if (Npc.StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Ninja)) {
                if (!Npc.StatusData.NearWall)
                    Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
            } else if (Npc.StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Woodman)
                       && Npc.StatusData.IsMassacreMode) {
                Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand2);
            } else {
                Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
            }
        }

        private void ProcessDance() {
            AlienFXLightsController.Instance.PlayDanceLight();
            Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dance);
            Npc.SetHighLight(false);

            // The counter rises once per dancing frame; from the 100th frame on, the NPC search
            // below runs every frame until a watcher is found.
            _danceTimerCnt++;

            float currDistance = float.PositiveInfinity;
            NpcBase selectedNpc = null;
            //Перебрать всех нпс в радиусе и запустить у ближайшего дерево реакции на танец
            if (_danceTimerCnt >= MASSACRE_TIMEOUT) {
                // Only NPCs within 80 units that can be summoned and whose current clip is Stand
                // or Talk are candidates. Of NPCs at 30 and 60 that are both standing, the one at
                // 30 is chosen, and a walking NPC is ignored.
                List<NpcBase> npcList = NpcController.GetNearbyNpcList(Npc, 80, NpcStatusDataController.StatusE.CanBeSummonedByDance);
                foreach (NpcBase npc in npcList) {
                    if (npc.GetNpcCompsData().AnimatorComp.CurrentClip != null)
                        if (npc.GetNpcCompsData().AnimatorComp.CurrentClip.name == NpcBase.AnimationTypeE.Stand.ToString() ||
                            npc.GetNpcCompsData().AnimatorComp.CurrentClip.name == NpcBase.AnimationTypeE.Talk.ToString()) {
                            // В радиусе и стоит
                            float npcDist = Vector2.Distance(npc.GetReyCastPosition(), Npc.GetReyCastPosition());
                            if (npcDist < currDistance) {
                                currDistance = npcDist;
                                selectedNpc = npc;
                            }
                        }
                }
            }
            if (selectedNpc != null) {
                // Resetting the counter means the next watcher needs another full 100 frames of
                // dancing.
                _danceTimerCnt = 0;
                BehaviourController.LoadAndRunTree(selectedNpc.BaseAiComp,
                                                   BehaviourController.TreeBehE.DanceWatcherBeh);
                NpcParamsData.IncreaseDanceWatchCnt(selectedNpc);
                selectedNpc.StatusData.CanReactToDance = false;

                // SpotCnt receives the count after the increment, so the first summon of a given
                // NPC passes its updated value.
                selectedNpc.BaseAiComp.BehaviourTree.SetVariableValue("SpotCnt", selectedNpc.ParamsData.GetDanceWatchCnt());
            }
        }

        /// <summary>
        ///     метод обработки входных переменных
        /// </summary>
        private void StateUpdate() {
            if (Npc == null || Npc.GetNpcCompsData().AnimatorComp == null) {
                return;
            }
            //Установить флаг атаки
            _attack = CharController.Attack && GameController.Instance.PlayerCanAttack;
                        
            _aiming = CharController.SuspDetect;
            _sprint = CharController.Sprint && !Npc.StatusData.IsMassacreMode;
            _dance = CharController.Dance;
            if(!_dance) {
                // Releasing the dance input restarts the summon countdown from zero.
                _danceTimerCnt = 0;
            }
            _use = CharController.Use && GameController.Instance.PlayerCanUse;
            _pickBody = CharController.PickBody;
            _useItem = CharController.UseItem;
            _killAll = CharController.KilLAll;
            _printAlive = CharController.PrintAlive;

            _walk = CharController.Walk;
            // While idle, the last force becomes a unit vector that points the way the character
            // faces, for example (-1, 0) when flipped.
            if (!_walk) {
                if (Npc.StatusData.IsFlipped)
                    Npc.ParamsData.SetLastForce(new Vector2(-1, 0));
                else
                    Npc.ParamsData.SetLastForce(new Vector2(1, 0));
            }
        }

        /// <summary>
        /// обработка перемещения
        /// </summary>
        private void MovementManagement() {
            // Speed is per second, so scaling by deltaTime makes the step frame-rate independent;
            // the walk speed is used even while sprinting.
            float distance = Npc.ParamsData.GetSpeedByTid(NpcParamsData.SpeedE.Walk) * Time.deltaTime;

            _hor = CharController.Hor;
            _vert = CharController.Vert;

            if (CharController.Walk) {

                // Фиксируем направление последней ходьбы нажатыми кнопками
                if(_hor > 0) {
                    // A zero horizontal input keeps the previous facing, so moving straight up or
                    // down does not flip the sprite.
                    Npc.Flipped(false);
                } else if(_hor < 0) {
                    Npc.Flipped(true);
                }
                Npc.ParamsData.SetLastForce(new Vector2(_hor, _vert));
                // The animation speed follows the real movement since the last walking frame: a
                // move of 0.4 gives 8 fps, and anything of 0.5 or more is clamped to 10.
                _deltaTranslate = Npc.GetNpcCompsData().Clip.transform.position - _deltaTranslate;
                Npc.GetNpcCompsData().AnimatorComp.ClipFps = Mathf.Clamp(_deltaTranslate.magnitude * 20, 5f, 10f);
                _deltaTranslate = Npc.GetNpcCompsData().Clip.transform.position;

                // Inputs with a magnitude below 0.2 are a dead zone, for example (0.1, 0.1) with
                // magnitude 0.14. Facing and last force are still updated, but the character does
                // not move. Normalising keeps diagonal steps as long as straight ones.
                if (new Vector3(_hor, _vert, 0).magnitude >= 0.2f) {
                    _pers.Move(new Vector3(_hor, _vert, 0).normalized * distance);
                }
            }
        }

        public void NpcInteractionsUpdate() {
            // run only once every _npcInteractionMax calls
            if (_npcInteraction < _npcInteractionMax) {
                _npcInteraction++;
                return;
            }

            // NPC markers are reset for every NPC even when the player has no control, so no stale
            // marker stays visible while control is locked.
            _npcInteraction = 0;
            NpcBase target = null;
            bodyToPick = null;
            GameController.Instance.GetStatusBarConroller().HideIteractionBodySign();
            foreach (NpcBase npc in NpcController.GetNpcList()) {
                npc.StatusData.PlayerInRange = false;
                npc.StatusData.IsWitnessSign = false;
                npc.StatusData.IsTarget = false;
                npc.StatusData.ShowPickSign = false;
                npc.StatusData.ShowSuspSign = false;

                npc.Face.color = Color.white;

                if (!GameController.Instance.PlayerCanControll)
                    continue;

                float distance = Vector2.Distance(Npc.GetReyCastPosition(), npc.GetReyCastPosition());
                //Установить маркер подозрительности
                if (_aiming && NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanShowSuspicion)) {
                    if (npc.StatusData.SuspVal > 0 && npc.StatusData.IsDrunkSleep == false) {
                        npc.StatusData.ShowSuspSign = true;
                    }
                }
                if (npc != null && Npc != null && npc.GetNpcCompsData().Clip != null) {
                    // An NPC counts as in range when it is closer than 10 units or when the ray
                    // ping on the given mask reaches its clip.
                    if (distance < 10 || RaycastHelper.RaycastPingOneObject(Npc.GetReyCastPosition(), npc.GetReyCastPosition(), npc.GetNpcCompsData().Clip.transform, 6656)) {
                        npc.StatusData.PlayerInRange = true;
                        // Only the first reachable, killable NPC in list order becomes the target,
                        // so at most one target marker is shown per scan.
                        if (_aiming && target == null &&
                            DamageController.CanReachNpc(Npc, npc) &&
                            NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeKilled)) {
                            target = npc;
                            target.StatusData.IsTarget = true;
                        }

                        // The Woodman never gets a pick-up hint; for the others, the first
                        // pickable NPC in list order within 15 units is marked, tinted green and
                        // stored as bodyToPick.
                        if (Npc.StatusData.PlayerType != NpcStatusData.PlayerTypeE.Woodman
                            && NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBePickedByPlayer)
                            && NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.PlayerCanPickBody)
                            && distance < PICK_UP_BODY_RANGE && bodyToPick == null
                            ) {
                            npc.StatusData.ShowPickSign = true;
                            npc.Face.color = Color.green;
                            bodyToPick = npc;
                            GameController.Instance.GetStatusBarConroller().ShowIteractionBodySign(pickUpBody);
                        }

                        // The witness sign appears only while aiming, for NPCs that can see other
                        // NPCs and are within their own spot-killer radius of the player.
                        if (_aiming && NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanSeeOtherNpc)
                            && distance < (npc.ParamsData.GetSpotKillerRadius())) {
                            npc.StatusData.IsWitnessSign = true;
                        }
                    }
                }
            }
        }

        public new void UseInventoryItem() {
            // With a baton or sword, the weapon item is used on the attack animation's event. Any
            // other item is used at once, and the flag is cleared so the item is not used again in
            // this frame.
            if (Npc.GetInventory().AvailableItem(ItemTemplate.ItemTidE.Baton) || Npc.GetInventory().AvailableItem(ItemTemplate.ItemTidE.Sword)) {
                if (!Npc.GetNpcCompsData().AnimatorComp.IsPlaying(NpcBase.AnimationTypeE.BatonAttack.ToString())) {
                    Npc.LaunchAnimation(NpcBase.AnimationTypeE.BatonAttack);
                    Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) => {
                        Npc.GetInventory().UseWeaponItem();
                        Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
                        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
                    };
                    Npc.SetHighLight(false);
                }
            } else {
                Npc.GetInventory().UseWeaponItem();
                Npc.GetInventory().UseUserItem();
                _useItem = false;
            }
        }

        public override void Destruct()
        {
            // Callbacks are removed before base.Destruct, so none of them runs during or after the
            // base teardown.
            FrameCreator.RemoveNormal(this.UpdateControll);
            FrameCreator.RemoveNormal(this.NpcInteractionsUpdate);
            FrameCreator.RemoveNormal(this.SearchUObjectInRange);
            FrameCreator.RemoveNormal(CharController.UpdateCode);

            base.Destruct();

            _pers = null;
        }

        private void CheckItems() {
            // SearchUObjectInRange hides the item hint each frame before this runs, so the hint is
            // shown again every frame for each item that asks for it.
            Npc.GetInventory().GetInventoryList().ForEach(e => {
                if (e.ShowInStatusBar()) {
                    GameController.Instance.GetStatusBarConroller().ShowItemSign(e.GetStatusBarText());
                }
            });
        }

        private void KillAll() { }

        private void PrintAlive() { }

        private void CheckHideNinja() {
            if (!Npc.StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Ninja))
                return;
            // NearWall is recomputed on every call, while Invisible is only ever set to true here
            // and never cleared.
            Npc.StatusData.NearWall = false;

            Collider[] result = Physics.OverlapSphere(Npc.GetNpcCompsData().Clip.transform.position, 10, 3072);
            if (result.Length > 0) {
                // Any collider within 10 units on the mask counts as a wall. An existing Invisible
                // effect has its duration refreshed instead of being added again, so hiding keeps
                // extending it.
                Npc.StatusData.NearWall = true;
                Npc.StatusData.Invisible = true;
                StatusEffectData invData = StatusEffectController.GetInList(Npc, StatusEffectData.EffectTidE.Invisible);
                if (invData != null) {
                    invData.RefreshDuration();
                } else {
                    StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.Invisible);
                }
                Npc.LaunchAnimation(NpcBase.AnimationTypeE.Special);
            }
        }

        public void EnableMassacreMode() {

            // Only the Woodman enters massacre mode. Control stays locked for the whole
            // engine-start animation and is returned, along with the massacre and saw effects,
            // only when that animation completes.
            if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman) {
                Debug.Log("EnableMassacreMode");
                GameController.Instance.PlayerCanControll = false;
                Npc.LaunchAnimation(NpcBase.AnimationTypeE.StartEngine);
                Npc.StartSawSmokeEmmiter(true);
                Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) => {
                    StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.MassacreMode);
                    StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SawTouch);
                    Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
                    Npc.StartSawSmokeEmmiter(false);
                    Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
                    GameController.Instance.PlayerCanControll = true;
                };
            }
        }

        /// <summary>
        /// Found by object name on the first camera update and then reused.
        /// </summary>
        public tk2dCamera camera;

        /// <summary>
        /// Clamps the character position to the camera bounds and sets a fixed zoom of 1.5 and a
        /// depth of -10; for example, a character at (100, 300) gives a camera at (214, 240).
        /// </summary>
        public void UpdateCameraPosition() {
            Vector3 charPos = Npc.GetNpcCompsData().Clip.transform.position;
            if (camera == null) {
                camera = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();
            }
            float x = charPos.x;
            float y = charPos.y;
            if (x < minCameraPositionX) {
                x = minCameraPositionX;
            }
            if (x > maxCameraPositionX) {
                x = maxCameraPositionX;
            }
            if (y < minCameraPositionY) {
                y = minCameraPositionY;
            }
            if (y > maxCameraPositionY) {
                y = maxCameraPositionY;
            }
            camera.ZoomFactor = 1.5f;
            camera.transform.position = new Vector3(x, y, -10f);
        }
    }
}
