/*
 * Resolves weapon hits against NPCs and spawns lingering weapon instances. PlayDamageInPosition is
 * the entry point. For melee weapons it gathers colliders in a sphere of the weapon's radius and
 * filters each one through CanReachNpc and CheckByWeapon (distance, mask, same-clip and optional
 * raycast tests). AddDamageToNpc then applies the effect, and a kill also runs CheckHideBody and
 * UpdateCombo. Afterwards it creates one instance per descriptor in the weapon's InstList. Spawned
 * instances stay in the singleton's list until DestroyAllWeaponInst destructs and clears them,
 * while counters on the Weapon object (VictimsCount, KilledCount, LastVictim) carry state between
 * calls that the combo rules read.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Audio;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Game.Combo;

namespace Assets.Scripts.Weapons
{
    public class DamageController
    {
        /// <summary>
        /// Every instance built by CreatePrefabInstance, including ones whose Clip is null; emptied
        /// only by DestroyAllWeaponInst.
        /// </summary>
        private List<WeaponInstBase> _weaponInstList = new List<WeaponInstBase>();
        /// <summary>
        /// Static readonly singleton; the static methods reach the instance list through it.
        /// </summary>
        private static readonly DamageController _instance = new DamageController();
        public static DamageController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Melee weapons hit NPCs around position before the instance descriptors are spawned;
        /// other reach types only spawn instances. npc, when given, is the attacker used for
        /// logging and for the reach test.
        /// </summary>
        public static void PlayDamageInPosition(Vector3 position, Weapon damage, NpcBase npc = null)
        {
            if (npc != null)
            {
                npc.AddLog("Attack");
            }
            
            if (damage.ReachType == Weapon.ReachTypeE.Melee)
            {
                MeleeAttack(damage, position, npc);
            }

            foreach (WeaponInstDescriptior inst in damage.InstList)
            {
                CreatePrefabInstance(inst, position, damage.MaskId);
            }
        }

        /// <summary>
        /// Full reach test for an NPC attacker using its current weapon; false if either NPC or the
        /// weapon is null.
        /// </summary>
        public static bool CanReachNpc(NpcBase attackerNpc, NpcBase victimNpc)
        {
            if (attackerNpc == null || attackerNpc.CurrWeapon == null || victimNpc == null)
            {
                return false;
            }

            bool isProppperDirection = NpcController.PropperDirection(attackerNpc, victimNpc.GetReyCastPosition());
            float distBtwNpc = Vector2.Distance(attackerNpc.GetReyCastPosition(), victimNpc.GetReyCastPosition());
            // The facing test is waived at close range. A victim behind the attacker at distance 6
            // goes on to the weapon check, while one behind at distance 10 or more is rejected. A
            // victim in front goes on at any distance, and the weapon radius decides.
            if (!isProppperDirection && distBtwNpc >= 10)
            {
                return false;
            }

            return CheckByWeapon(victimNpc, attackerNpc.CurrWeapon, attackerNpc.GetReyCastPosition(), attackerNpc);
        }

        /// <summary>
        /// Reach test for attacks without an attacking NPC, such as traps: no facing test and no
        /// same-clip test.
        /// </summary>
        public static bool CanReachNpc(NpcBase victimNpc, Weapon weapon, Vector2 attackerPos)
        {
            if (victimNpc == null)
            {
                return false;
            }
            return CheckByWeapon(victimNpc, weapon, attackerPos);
        }

        /// <summary>
        /// A hit needs the distance to be at most Radius, the victim clip id to be outside MaskId
        /// and the victim clip to differ from the attacker's own. When CheckRaytrace is set, a
        /// raycast from attackerPos with LayerMaskParams must also ping the victim's transform.
        /// </summary>
        private static bool CheckByWeapon(NpcBase victimNpc, Weapon weapon, Vector2 attackerPos, NpcBase attacker = null)
        {
            float dist = Vector2.Distance(attackerPos, victimNpc.GetReyCastPosition());
            if (dist <= weapon.Radius)
            {
                // Stays false without an attacker, so the trap overload never excludes a victim by
                // clip.
                bool isTheSamePlayer = false;
                if (attacker != null)
                {
                    isTheSamePlayer = GOManager.Equals(attacker.GetNpcCompsData().Clip,
                        victimNpc.GetNpcCompsData().Clip);
                }

                if (!IsInMask(victimNpc, weapon.MaskId) && !isTheSamePlayer)
                {
                    if (weapon.CheckRaytrace)
                    {
                        if (RaycastHelper.RaycastPingOneObject(attackerPos, victimNpc.GetReyCastPosition(), victimNpc.GetNpcCompsData().Clip.transform, weapon.LayerMaskParams))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether the weapon's effect took hold. LastVictim is set first, so it names this
        /// NPC even when the NPC is immune or the status check fails.
        /// </summary>
        public static bool AddDamageToNpc(NpcBase npc, Weapon weapon)
        {
            weapon.LastVictim = npc;

            if (npc.StatusData.WeaponImmuneList.Contains(weapon.WeaponType))
            {
                return false;
            }

            if (weapon.DamageType == Weapon.DamageTypeE.Damage)
            {
                if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeKilled))
                {
                    // Kill callbacks run before KillNpc.
                    weapon.OnKillList.ForEach(e => { e(); });

                    NpcController.KillNpc(npc);

                    if (weapon.BloodSplash)
                    {
                        npc.StartBloodSmashEmmiter();
                    }

                    // Both counters grow with each kill, and UpdateCombo reads them right after.
                    weapon.VictimsCount++;
                    weapon.KilledCount++;
                    npc.StatusData.KilledWithAccident = weapon.AccidentalKill;
                    CheckHideBody(npc, weapon);
                    UpdateCombo(weapon);
                    return true;
                }
            }
            else if (weapon.DamageType == Weapon.DamageTypeE.Stun)
            {
                if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeStunned))
                {
                    weapon.VictimsCount++;
                    // Stuns count toward KilledCount too, but no combo update follows here.
                    weapon.KilledCount++;
                    npc.BaseAiComp.StoonNpc(npc.BaseAiComp.DefaultChain, weapon.StunTime);
                    if (weapon.WeaponType == Weapon.WeaponTypeE.HibernationAttack)
                    {
                        npc.StatusData.IsHibernated = true;
                    }
                    return true;
                }
            }
            else if (weapon.DamageType == Weapon.DamageTypeE.Smoke)
            {
                // Blind and invisibility are tested separately; the call succeeds if either one is
                // applied or refreshed.
                bool result = false;
                if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeBlinded))
                {
                    weapon.VictimsCount++;
                    weapon.KilledCount++;

                    // An existing Blind effect has its duration refreshed instead of a second one
                    // being added.
                    StatusEffectData statusData = StatusEffectController.GetInList(npc, StatusEffectData.EffectTidE.Blind);
                    if (statusData != null)
                    {
                        statusData.RefreshDuration();
                    }
                    else
                    {
                        StatusEffectController.AddUnique(npc, StatusEffectData.EffectTidE.Blind);
                    }
                    result = true;
                }
                if (NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBecomeInvisible))
                {
                    StatusEffectData statusData = StatusEffectController.GetInList(npc, StatusEffectData.EffectTidE.Invisible);
                    if (statusData != null)
                    {
                        statusData.RefreshDuration();
                    }
                    else
                    {
                        StatusEffectController.AddUnique(npc, StatusEffectData.EffectTidE.Invisible);
                    }

                    result = true;
                }
                return result;
            }
            else if (weapon.DamageType == Weapon.DamageTypeE.No)
            {
                // DamageTypeE.No applies nothing to the NPC but still fires the kill callbacks and
                // reports success.
                weapon.OnKillList.ForEach(e => { e(); });
                return true;
            }

            // Reached when the NPC's status forbids the Damage or Stun effect, or for a damage
            // type not handled above.
            return false;
        }

        /// <summary>
        /// Runs after a kill. The checks are independent, so a weapon of a listed type that also
        /// has a PercentToHideBody can trigger both.
        /// </summary>
        private static void CheckHideBody(NpcBase npc, Weapon damageType)
        {
            if (damageType.WeaponType.Equals(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody) ||
               damageType.WeaponType.Equals(Weapon.WeaponTypeE.FireInRooms))
            {
                npc.BaseAiComp.FallAndHideBody();
                npc.StatusData.IsReportedToCops = true;
                npc.StatusData.IsCovered = true;
            }

            if (damageType.WeaponType.Equals(Weapon.WeaponTypeE.KillAndHideBody))
            {
                npc.BaseAiComp.HideBody();
                npc.StatusData.IsReportedToCops = true;
                npc.StatusData.IsCovered = true;
            }

            if (damageType.WeaponType.Equals(Weapon.WeaponTypeE.InflictDamageAccidentReportedCovered))
            {
                npc.StatusData.IsReportedToCops = true;
                npc.StatusData.IsCovered = true;
            }

            // Integer Random.Range excludes 100, so rolls run from 0 to 99. With PercentToHideBody
            // 30, rolls 0 to 30 succeed, which is 31 chances in 100. A value of 0 never triggers.
            if (damageType.PercentToHideBody > 0 && Random.Range(0, 100) <= damageType.PercentToHideBody)
            {
                npc.StatusData.KilledWithAccident = true;
                npc.StatusData.IsReportedToCops = true;
                npc.StatusData.IsCovered = true;
                npc.ShowHorizontalRoadBloodTraceAndHideBody();
            }
        }

        #region InstMethods

        /// <summary>
        /// Only two instance behaviours are built; any other descriptor logs and returns without
        /// being added to the list.
        /// </summary>
        public static void CreatePrefabInstance(WeaponInstDescriptior instData, Vector2 position, List<int> maskList)
        {
            WeaponInstBase weaponInst = null;
            if (instData.InstBehaviour == Weapon.WeaponInstBehaviourE.WaterSlickWithElectricity)
            {
                weaponInst = new ElectrisityFloorPool();
            }
            else if (instData.InstBehaviour == Weapon.WeaponInstBehaviourE.ThrowableObject)
            {
                weaponInst = new SmokeGrenade();
            }
            else
            {
                Debug.Log("Please create inst properly");
                return;
            }

            weaponInst.Create(instData);
            // Parenting, masking and placement are skipped when Create produced no Clip, yet the
            // instance is still tracked.
            if (weaponInst.Clip != null)
            {
                weaponInst.AddMaskToWeapon(maskList);
                GOManager.SetParent(GameController.Instance.ObjectsContainer, weaponInst.Clip, true);
                // Example: position (10, 2) with offset (0, -1) places the clip at (10, 1).
                Vector2 pos = position + instData.InstPostitionOffset;
                GOManager.SetPosition(weaponInst.Clip, pos, false);
                // Local scale is set to one after reparenting under ObjectsContainer.
                weaponInst.Clip.transform.localScale = Vector3.one;
            }
            _instance._weaponInstList.Add(weaponInst);
        }

        #endregion

        /// <summary>
        /// Masks hold GameObject instance ids; a match with the NPC's clip excludes that NPC from
        /// this weapon.
        /// </summary>
        private static bool IsInMask(NpcBase npc, List<int> listId)
        {
            return listId.Any(mask => mask == npc.GetNpcCompsData().Clip.gameObject.GetInstanceID());
        }

        /// <summary>
        /// Destructs each tracked instance, then empties the list so a repeat call does nothing.
        /// </summary>
        public static void DestroyAllWeaponInst()
        {
            _instance._weaponInstList.ForEach(e => e.Destruct());
            _instance._weaponInstList.Clear();
        }

        /// <summary>
        /// A Knife gives SingleKill only when KilledCount is exactly 1, and a Sword gives
        /// SingleKill at any count of 1 or more. Any other weapon gives MultipleKill once
        /// VictimsCount exceeds 1, for example on a trap's second victim.
        /// </summary>
        private static void UpdateCombo(Weapon damageType)
        {
            if (damageType.KilledCount == 1 && damageType.WeaponType.Equals(Weapon.WeaponTypeE.Knife))
            {
                GameController.Instance.GetComboController().UpdateCombo(ComboBase.ComboTypeE.SingleKill, string.Empty);
            }

            if (damageType.KilledCount >= 1 && damageType.WeaponType.Equals(Weapon.WeaponTypeE.Sword))
            {
                GameController.Instance.GetComboController().UpdateCombo(ComboBase.ComboTypeE.SingleKill, string.Empty);
            }

            if (damageType.VictimsCount > 1 &&
                !damageType.WeaponType.Equals(Weapon.WeaponTypeE.Knife) &&
                !damageType.WeaponType.Equals(Weapon.WeaponTypeE.Sword))
            {
                GameController.Instance.GetComboController().UpdateCombo(ComboBase.ComboTypeE.MultipleKill, string.Empty);
            }
        }

        #region DamageComboMethods

        /// <summary>
        /// The sound is set up at the attack point with the weapon radius before any hit is
        /// resolved, so it plays even when nothing is hit.
        /// </summary>
        private static void MeleeAttack(Weapon weapon, Vector3 attackerPos, NpcBase attackerNpc = null)
        {
            AudioController.Instance.PlayAudio(weapon.SoundString, AudioController.ChannelTypeE.Weapons);
            AudioController.Instance.SetSoundProps(weapon.SoundString, attackerPos, weapon.Radius, weapon.Radius * 0.75f);

            // Candidates are colliders overlapping a sphere of the weapon radius under layer mask
            // 0x200, and each is mapped to its NPC.
            Collider[] colliders = Physics.OverlapSphere(attackerPos, weapon.Radius, 0x200);

            // Cleared before the loop so it stays null when no collider reaches AddDamageToNpc.
            weapon.LastVictim = null;
            for (int i = 0; i < colliders.Length; i++)
            {
                NpcBase npc = NpcController.GetNpcFromObject(colliders[i].gameObject);
                bool reach = false;
                if (attackerNpc != null)
                {
                    reach = CanReachNpc(attackerNpc, npc);
                }
                else
                {
                    reach = CanReachNpc(npc, weapon, attackerPos);
                }

                // KilledCount restarts for each collider, so after a kill here it is 1, which the
                // Knife rule in UpdateCombo needs. VictimsCount is not reset and keeps
                // accumulating.
                weapon.KilledCount = 0;
                // SingleTarget stops after the first NPC whose damage succeeded; otherwise every
                // reachable NPC is processed.
                if (reach && AddDamageToNpc(npc, weapon) && weapon.SingleTarget)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// With an attacker, returns the nearest killable NPC it can reach, measured between clip
        /// positions. Without one, returns the last killable NPC among the colliders, with no reach
        /// or distance test. Returns null when none qualifies.
        /// </summary>
        public static NpcBase AvailableVictim(Weapon weapon, Vector3 attackerPos, NpcBase attackerNpc = null)
        {
            NpcBase npcDied = null;
            Collider[] colliders = Physics.OverlapSphere(attackerPos, weapon.Radius, 0x200);
            
            float min = float.PositiveInfinity;
            for (int i = 0; i < colliders.Length; i++)
            {
                NpcBase npc = NpcController.GetNpcFromObject(colliders[i].gameObject);
                if (npc == null || !NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeKilled))
                {
                    continue;
                }

                if (attackerNpc == null)
                {
                    npcDied = npc;
                }
                else if (CanReachNpc(attackerNpc, npc))
                {
                    float dist = Vector2.Distance(attackerNpc.GetNpcCompsData().Clip.transform.position, npc.GetNpcCompsData().Clip.transform.position);
                    if (dist < min)
                    {
                        min = dist;
                        npcDied = npc;
                    }
                }
            }
            return npcDied;
        }

        /// <summary>
        /// Damages at most one NPC: the first that the weapon reaches from attackerPos and that
        /// stands within 10 units of the player. Returns true only in that case, because a true
        /// reach always breaks out of the loop.
        /// </summary>
        public static bool CheckVictimBetweenPlayerAndTrapAndInflictDamage(Weapon weapon, Vector3 attackerPos)
        {
            bool reach = false;
            Collider[] colliders = Physics.OverlapSphere(attackerPos, weapon.Radius, 0x200);

            for (int i = 0; i < colliders.Length; i++)
            {
                NpcBase npc = NpcController.GetNpcFromObject(colliders[i].gameObject);
                if (npc == null)
                {
                    continue;
                }
                reach = CanReachNpc(npc, weapon, attackerPos);
                float distFromNpcToPlayer = Vector3.Distance(npc.GetReyCastPosition(), NpcController.GetPlayer().GetReyCastPosition());
                if (distFromNpcToPlayer > 10)
                {
                    reach = false;
                }

                if (reach && npc != null)
                {
                    // When the NPC faces the attack point, its clip is rotated to 0 or 180 degrees
                    // about z depending on IsFlipped.
                    bool isProppperDirection = NpcController.PropperDirection(npc, attackerPos);
                    if (isProppperDirection)
                    {
                        if (npc.StatusData.IsFlipped)
                        {
                            npc.GetNpcCompsData().Clip.transform.eulerAngles = new Vector3(0, 0, 0);
                        }
                        else
                        {
                            npc.GetNpcCompsData().Clip.transform.eulerAngles = new Vector3(0, 0, 180);
                        }
                    }

                    AudioController.Instance.PlayAudio(weapon.SoundString, AudioController.ChannelTypeE.Weapons);
                    AudioController.Instance.SetSoundProps(weapon.SoundString, attackerPos, weapon.Radius, weapon.Radius * 0.75f);
                    // The return value is not used; reach alone decides the result.
                    AddDamageToNpc(npc, weapon);
                    break;
                }
            }
            return reach;
        }

        #endregion
    }
}
