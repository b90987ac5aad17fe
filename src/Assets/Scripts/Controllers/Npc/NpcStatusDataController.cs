using System.Collections.Generic;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The rules that decide what an NPC can do or be in a situation, read from its NpcStatusData
    /// flags. A null NPC has no status.
    /// </summary>
    public class NpcStatusDataController
    {
        public enum StatusE
        {
            No,
            CanAddSuspicion,
            CanAggressionToNpc,
            CanBeArrested,
            CanBeBlinded,
            CanBeFoundAsBody,
            CanBeFoundAsKiller,
            CanBeInvetigated,
            CanBeKilled,
            CanBePickedByPlayer,
            CanBePoisioned,
            CanBeStunned,
            CanBeSummonedByDance,
            CanBecomeInvisible,
            CanPointToKiller,
            CanSearchBodies,
            CanSeeOtherNpc,
            CanShowSuspicion,
            CanUseUObject,
            IsCallingCops,
            IsDead,
            PlayerCanPickBody,
            ReportedButNotCovered
        }

        public static bool CompareToStatus(NpcBase npc, StatusE status)
        {
            if (npc == null)
            {
                return false;
            }

            NpcStatusData data = npc.StatusData;
            switch (status)
            {
                case StatusE.No:
                    return true;

                case StatusE.CanAddSuspicion:
                    return data.CanModifySusp && IsActive(data) && !data.IsPlayer && !IsOfficial(data)
                           && !data.IsSpecial && !data.IsCreature;

                case StatusE.CanAggressionToNpc:
                    return IsActive(data) && !data.IsPlayer && !IsOfficial(data) && !data.IsSpecial
                           && !data.IsCreature && !data.IsStatic && !data.IsCallingCops && !data.IsPanic
                           && !data.IsBusyWithTask;

                case StatusE.CanBeArrested:
                    return !data.IsDead && !data.IsArrested && !IsOfficial(data) && !data.IsCreature
                           && data.CarryingNpc == null;

                case StatusE.CanBeBlinded:
                    return IsActive(data) && !data.IsPlayer;

                case StatusE.CanBeFoundAsBody:
                    return data.IsDead && !data.IsCovered;

                case StatusE.CanBeFoundAsKiller:
                    return IsActive(data) && !IsOfficial(data);

                case StatusE.CanBeInvetigated:
                    return data.IsDead && !data.IsCovered && !data.UnderInvestigation;

                case StatusE.CanBeKilled:
                    return data.IsKillable && !data.IsDead;

                case StatusE.CanBePickedByPlayer:
                    return (data.IsDead || data.IsStuned || data.IsDrunkSleep) && !data.IsPlayer
                           && !data.IsCovered && !data.IsStatic && !data.IsSpecialDead && data.CarryingNpc == null;

                case StatusE.CanBePoisioned:
                    return IsActive(data) && !data.IsPlayer && !data.IsPoisoned && !data.IsCreature;

                case StatusE.CanBeStunned:
                    return data.IsStunable && !data.IsStuned && !data.IsDead && !data.IsArrested;

                case StatusE.CanBeSummonedByDance:
                    return data.CanReactToDance && IsActive(data) && !data.IsPlayer && !IsOfficial(data)
                           && !data.IsSpecial && !data.IsCreature && !data.IsStatic && !data.IsAlerted
                           && !data.IsCallingCops && !data.IsPanic && !data.IsBusyWithTask;

                case StatusE.CanBecomeInvisible:
                    return data.IsPlayer && !data.IsDead && !data.IsArrested;

                case StatusE.CanPointToKiller:
                    return IsActive(data) && !data.IsPlayer && !IsOfficial(data) && !data.IsSpecial
                           && !data.IsCreature;

                case StatusE.CanSearchBodies:
                    return data.CanSearchBodies && IsActive(data) && !data.IsPlayer && !data.IsBlinded
                           && !data.IsCallingCops;

                case StatusE.CanSeeOtherNpc:
                    return IsActive(data) && !data.IsPlayer && !data.IsBlinded;

                case StatusE.CanShowSuspicion:
                    return data.CanModifySusp && !data.IsDead && !data.IsPlayer;

                case StatusE.CanUseUObject:
                    return IsActive(data);

                case StatusE.IsCallingCops:
                    return data.IsCallingCops && !data.IsDead;

                case StatusE.IsDead:
                    return data.IsDead;

                case StatusE.PlayerCanPickBody:
                    return data.IsPlayer && data.CanCarryBody && data.CarriedBody == null && IsActive(data);

                case StatusE.ReportedButNotCovered:
                    return data.IsDead && data.IsReportedToCops && !data.IsCovered;
            }

            return false;
        }

        public static NpcBase GetFirstWithStatus(List<NpcBase> npcList, StatusE status)
        {
            if (npcList == null)
            {
                return null;
            }

            foreach (NpcBase npc in npcList)
            {
                if (CompareToStatus(npc, status))
                {
                    return npc;
                }
            }
            return null;
        }

        /// <summary>
        /// Alive, awake, free and on its own feet.
        /// </summary>
        private static bool IsActive(NpcStatusData data)
        {
            return !data.IsDead && !data.IsStuned && !data.IsDrunkSleep && !data.IsArrested && data.CarryingNpc == null;
        }

        /// <summary>
        /// Police and the people who come with it.
        /// </summary>
        private static bool IsOfficial(NpcStatusData data)
        {
            return data.IsCop || data.IsSWAT || data.IsDoctor;
        }
    }
}
