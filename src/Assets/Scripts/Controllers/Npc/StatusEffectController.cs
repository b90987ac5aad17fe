using System.Collections.Generic;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;
using EffectTidE = Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// Starts, ticks and ends the status effects of NPCs. An effect changes NpcStatusData flags and
    /// NpcParamsData modifiers when it starts and gives them back when it ends; NpcBase ticks its
    /// effects once every fixed frame through ProcessNpcEffect.
    /// </summary>
    public class StatusEffectController
    {
        // Speed is a multiplier on the NPC's speeds (1 = normal); radius on its spot radii.
        private const float SPRINT_SPEED = 0.6f;
        private const float OVERWEIGHT_SPEED = -0.3f;
        private const float MASSACRE_SPEED = 0.3f;
        private const float POISON_SPEED = -0.3f;
        private const float BLIND_RADIUS = -1f;
        private const float ALERT_RADIUS = 0.5f;

        // Sprint and exhaustion charges run from 0 to 100, changed by these amounts a frame.
        private const float SPRINT_COST = 0.5f;
        private const float SPRINT_RECOVER = 0.5f;
        private const float SPRINT_SLOW_RECOVER = 0.2f;
        private const float EXHAUSTED_RECOVER = 1f;
        private const float EXHAUSTED_GET_UP = 30f;

        private const int SAW_TOUCH_RATE = 10;
        private const int POISON_SCORE = 23;

        private static readonly Weapon.WeaponTypeE[] MeleeWeapons =
        {
            Weapon.WeaponTypeE.Knife,
            Weapon.WeaponTypeE.Fist,
            Weapon.WeaponTypeE.StunBaton,
            Weapon.WeaponTypeE.GirlStunAttack,
            Weapon.WeaponTypeE.Sword,
            Weapon.WeaponTypeE.Saw,
            Weapon.WeaponTypeE.SingleMeeleSpecial,
            Weapon.WeaponTypeE.HibernationAttack
        };

        /// <summary>
        /// Starts the effect unless the NPC already has it (a running effect keeps its time; use
        /// GetInList and RefreshDuration to prolong it). Dead NPCs take no effect.
        /// </summary>
        public static void AddUnique(NpcBase npc, EffectTidE tid)
        {
            if (npc == null)
            {
                return;
            }
            AddUnique(npc, new StatusEffectData(npc, tid));
        }

        public static void AddUnique(NpcBase npc, StatusEffectData data)
        {
            if (npc == null || data == null || npc.StatusData.IsDead || GetInList(npc, data.Tid) != null)
            {
                return;
            }
            npc.StatusEffectsList.Add(data);
            StartEffect(data);
        }

        /// <summary>
        /// The running effect of that kind, or null.
        /// </summary>
        public static StatusEffectData GetInList(NpcBase npc, EffectTidE tid)
        {
            if (npc == null)
            {
                return null;
            }
            foreach (StatusEffectData data in npc.StatusEffectsList)
            {
                if (data.Tid == tid && !data.IsEnded && !data.IsRemovedInTurn)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Ends the effect at once.
        /// </summary>
        public static void RemoveByTid(NpcBase npc, EffectTidE tid)
        {
            StatusEffectData data = GetInList(npc, tid);
            if (data == null)
            {
                return;
            }
            EndEffect(data);
            npc.StatusEffectsList.Remove(data);
        }

        /// <summary>
        /// Ends the effect at its turn in the next ProcessNpcEffect, so it may be called from
        /// anywhere, effects and animation events included.
        /// </summary>
        public static void RemoveInTurn(NpcBase npc, EffectTidE tid)
        {
            StatusEffectData data = GetInList(npc, tid);
            if (data != null)
            {
                data.IsRemovedInTurn = true;
            }
        }

        /// <summary>
        /// One fixed frame of every effect of the NPC; effects that are over end and leave the list.
        /// An effect may kill the NPC, which clears the list.
        /// </summary>
        public static void ProcessNpcEffect(NpcBase npc)
        {
            if (npc == null)
            {
                return;
            }

            List<StatusEffectData> list = npc.StatusEffectsList;
            for (int i = 0; i < list.Count; i++)
            {
                StatusEffectData data = list[i];
                bool isOver = data.IsRemovedInTurn || ProcessEffect(data);
                if (!isOver)
                {
                    continue;
                }

                int index = list.IndexOf(data);
                if (index >= 0)
                {
                    list.RemoveAt(index);
                    if (index <= i)
                    {
                        i--;
                    }
                }
                EndEffect(data);
            }
        }

        private static void StartEffect(StatusEffectData data)
        {
            NpcBase npc = data.Npc;
            Log(data, false);
            switch (data.Tid)
            {
                case EffectTidE.Alerted:
                    npc.StatusData.IsAlerted = true;
                    SetRadius(data, ALERT_RADIUS);
                    break;

                case EffectTidE.Blind:
                    npc.StatusData.IsBlinded = true;
                    SetRadius(data, BLIND_RADIUS);
                    break;

                case EffectTidE.Invisible:
                    npc.StatusData.Invisible = true;
                    break;

                case EffectTidE.MassacreMode:
                    npc.StatusData.IsMassacreMode = true;
                    npc.StatusData.MassacreTimeVal = data.TicksLeft;
                    SetSpeed(data, MASSACRE_SPEED);
                    break;

                case EffectTidE.MaxSuspicious:
                    SetRadius(data, ALERT_RADIUS);
                    break;

                case EffectTidE.MeleeWeaponsImmune:
                    foreach (Weapon.WeaponTypeE type in MeleeWeapons)
                    {
                        if (!npc.StatusData.WeaponImmuneList.Contains(type))
                        {
                            npc.StatusData.WeaponImmuneList.Add(type);
                        }
                    }
                    break;

                case EffectTidE.Overweighten:
                    SetSpeed(data, OVERWEIGHT_SPEED);
                    break;

                case EffectTidE.Poisoned:
                    npc.StatusData.IsPoisoned = true;
                    SetSpeed(data, POISON_SPEED);
                    break;

                case EffectTidE.SawTouch:
                    data.EffectWeapon = new Weapon(Weapon.WeaponTypeE.Saw);
                    if (npc.GetNpcCompsData().Clip != null)
                    {
                        data.EffectWeapon.MaskId.Add(npc.GetNpcCompsData().Clip.GetInstanceID());
                    }
                    break;

                case EffectTidE.SprintRun:
                    if (npc.ParamsData.GetSprintCharge() > 0)
                    {
                        SetSpeed(data, SPRINT_SPEED);
                    }
                    break;
            }
        }

        /// <summary>
        /// True when the effect is over.
        /// </summary>
        private static bool ProcessEffect(StatusEffectData data)
        {
            NpcBase npc = data.Npc;
            switch (data.Tid)
            {
                case EffectTidE.Drown:
                    // Only someone lying helpless in water drowns; waking, dying or leaving the
                    // water ends the effect.
                    if (npc.StatusData.IsDead || !npc.StatusData.IsDrowing
                        || !(npc.StatusData.IsStuned || npc.StatusData.IsDrunkSleep))
                    {
                        return true;
                    }
                    if (data.CountDown())
                    {
                        npc.StatusData.KilledWithAccident = true;
                        NpcController.KillNpc(npc);
                        return true;
                    }
                    return false;

                case EffectTidE.MassacreMode:
                    bool isMassacreOver = data.CountDown();
                    npc.StatusData.MassacreTimeVal = data.TicksLeft;
                    return isMassacreOver;

                case EffectTidE.Poisoned:
                    if (npc.StatusData.IsDead)
                    {
                        return true;
                    }
                    if (data.CountDown())
                    {
                        EndEffect(data);
                        KillByPoison(npc);
                        return true;
                    }
                    return false;

                case EffectTidE.SawTouch:
                    if (npc.StatusData.IsDead || GetInList(npc, EffectTidE.MassacreMode) == null)
                    {
                        return true;
                    }
                    data.TickCount++;
                    if (data.TickCount % SAW_TOUCH_RATE == 0)
                    {
                        SawTouch(npc, data.EffectWeapon);
                    }
                    return false;

                case EffectTidE.SprintRun:
                    return ProcessSprint(data);

                case EffectTidE.SprintRecover:
                    npc.ParamsData.ChangeSprintCharge(SPRINT_RECOVER);
                    break;

                case EffectTidE.SprintSlowRecover:
                    npc.ParamsData.ChangeSprintCharge(SPRINT_SLOW_RECOVER);
                    break;
            }
            return data.CountDown();
        }

        private static void EndEffect(StatusEffectData data)
        {
            if (data.IsEnded)
            {
                return;
            }
            data.IsEnded = true;
            Log(data, true);

            NpcBase npc = data.Npc;
            SetSpeed(data, 0);
            SetRadius(data, 0);
            switch (data.Tid)
            {
                case EffectTidE.Alerted:
                    npc.StatusData.IsAlerted = false;
                    break;

                case EffectTidE.Blind:
                    npc.StatusData.IsBlinded = false;
                    break;

                case EffectTidE.Invisible:
                    npc.StatusData.Invisible = false;
                    break;

                case EffectTidE.MassacreMode:
                    npc.StatusData.IsMassacreMode = false;
                    npc.StatusData.MassacreTimeVal = 0;
                    break;

                case EffectTidE.MaxSuspicious:
                    // Panic wears off: suspicion falls back below its top.
                    if (npc.StatusData.SuspVal >= 100)
                    {
                        NpcController.ChangeSuspicionVal(npc, -20);
                    }
                    npc.StatusData.IsPanic = false;
                    break;

                case EffectTidE.MeleeWeaponsImmune:
                    foreach (Weapon.WeaponTypeE type in MeleeWeapons)
                    {
                        npc.StatusData.WeaponImmuneList.Remove(type);
                    }
                    break;

                case EffectTidE.Poisoned:
                    npc.StatusData.IsPoisoned = false;
                    break;

                case EffectTidE.SprintRun:
                    if (data.IsExhausting)
                    {
                        npc.StatusData.IsExhausted = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sprinting spends the sprint charge. When it runs out the player is exhausted: control
        /// stops (CharLogic) until the exhaustion charge has drained, and the effect lasts until
        /// then.
        /// </summary>
        private static bool ProcessSprint(StatusEffectData data)
        {
            NpcBase npc = data.Npc;
            if (!data.IsExhausting)
            {
                if (data.SpeedModifier == 0)
                {
                    return true;
                }
                if (npc.ParamsData.ChangeSprintCharge(-SPRINT_COST) > 0)
                {
                    return data.CountDown();
                }
                data.IsExhausting = true;
                Debug.Log(NpcName(npc) + " is exhausted");
                SetSpeed(data, 0);
                npc.StatusData.IsExhausted = true;
                npc.ParamsData.ChangeExhaustedCharge(100);
                npc.LaunchAnimation(NpcBase.AnimationTypeE.ExhaustedGetDown);
                return false;
            }

            if (npc.StatusData.IsDead)
            {
                return true;
            }
            float charge = npc.ParamsData.ChangeExhaustedCharge(-EXHAUSTED_RECOVER);
            if (!data.IsGettingUp && charge <= EXHAUSTED_GET_UP)
            {
                data.IsGettingUp = true;
                npc.LaunchAnimation(NpcBase.AnimationTypeE.ExhaustedGetUp);
            }
            return charge <= 0;
        }

        /// <summary>
        /// The effects show in the log when they start and end, but for the sprint's own one-frame
        /// effects, which the player's controller adds on every frame (exhaustion is logged instead).
        /// </summary>
        private static void Log(StatusEffectData data, bool ends)
        {
            if (data.Tid != EffectTidE.SprintRun && data.Tid != EffectTidE.SprintRecover && data.Tid != EffectTidE.SprintSlowRecover)
            {
                Debug.Log(NpcName(data.Npc) + " " + data.Tid + (ends ? " ends" : " starts"));
            }
            else if (data.IsExhausting && ends)
            {
                Debug.Log(NpcName(data.Npc) + " is no longer exhausted");
            }
        }

        private static string NpcName(NpcBase npc)
        {
            GameObject clip = npc.GetNpcCompsData().Clip;
            return clip != null ? clip.name : "npc";
        }

        private static void SawTouch(NpcBase npc, Weapon weapon)
        {
            if (weapon == null || npc.GetNpcCompsData().Clip == null)
            {
                return;
            }
            if (DamageController.AvailableVictim(weapon, npc.GetReyCastPosition(), npc) != null)
            {
                DamageController.PlayDamageInPosition(npc.GetReyCastPosition(), weapon, npc);
            }
        }

        /// <summary>
        /// The poison takes its victim when the effect runs out, like an accident, for the score
        /// that the poison traps name.
        /// </summary>
        private static void KillByPoison(NpcBase npc)
        {
            if (!NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeKilled))
            {
                return;
            }
            npc.StatusData.KilledWithAccident = true;
            if (npc.StatusData.IsCop)
            {
                AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Poison);
            }
            GameController.Instance.AddScoreTraps(POISON_SCORE, Lang.Transl("poisoned"));
            NpcController.KillNpc(npc);
        }

        /// <summary>
        /// Sets the effect's share of the NPC's speed modifier, giving back the share it had.
        /// </summary>
        private static void SetSpeed(StatusEffectData data, float value)
        {
            data.Npc.ParamsData.AddSpeedModifierVal(value - data.SpeedModifier);
            data.SpeedModifier = value;
        }

        private static void SetRadius(StatusEffectData data, float value)
        {
            data.Npc.ParamsData.AddBodyKillerRadiusVal(value - data.RadiusModifier);
            data.RadiusModifier = value;
        }
    }
}
