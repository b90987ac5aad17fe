using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.SceneObjects;

namespace Assets.Scripts.Logic.TriggerActions
{
    /// <summary>
    /// Actions that bring a crew into the level: the level's vehicle of the crew's subtype drives
    /// in and lets out its crew (its spawners of type Normal; the bear and the killer bear are told
    /// apart by the spawner's name). Without such a vehicle in the level an action does nothing.
    /// </summary>
    public class TriggerActions
    {
        public enum TrigerActionType
        {
            RunSecurity,
            RunBikersRiot,
            RunSimpleGirls,
            RunBodyBilders,
            RunBear,
            RunBearKiller,
            RunGoGoGirls,
            RunRacer,
            RunSpecialAgent,
            RunMerchant,
            RunKillerSoldier,
            RunPizzaMan,
            RunCarnaval,
            RunPestControl,
        }

        public static Action GetActionByType(TrigerActionType type)
        {
            var subType = GetVehicleSubType(type);
            var spawnerName = type == TrigerActionType.RunBear ? "Bear"
                : type == TrigerActionType.RunBearKiller ? "BearKiller" : string.Empty;
            return () => DriveIn(subType, spawnerName);
        }

        /// <summary>The subtype of the vehicle that brings the action's crew.</summary>
        public static NpcVehicleBaseAi.VehicleAiSubTypeE GetVehicleSubType(TrigerActionType type)
        {
            switch (type)
            {
                case TrigerActionType.RunSecurity: return NpcVehicleBaseAi.VehicleAiSubTypeE.Security;
                case TrigerActionType.RunBikersRiot: return NpcVehicleBaseAi.VehicleAiSubTypeE.Biker;
                case TrigerActionType.RunSimpleGirls: return NpcVehicleBaseAi.VehicleAiSubTypeE.SimpleGirls;
                case TrigerActionType.RunBodyBilders: return NpcVehicleBaseAi.VehicleAiSubTypeE.BodyBilders;
                case TrigerActionType.RunBear: return NpcVehicleBaseAi.VehicleAiSubTypeE.Bear;
                case TrigerActionType.RunBearKiller: return NpcVehicleBaseAi.VehicleAiSubTypeE.Bear;
                case TrigerActionType.RunGoGoGirls: return NpcVehicleBaseAi.VehicleAiSubTypeE.GoGoGirls;
                case TrigerActionType.RunRacer: return NpcVehicleBaseAi.VehicleAiSubTypeE.Racer;
                case TrigerActionType.RunSpecialAgent: return NpcVehicleBaseAi.VehicleAiSubTypeE.SpecialAgent;
                case TrigerActionType.RunMerchant: return NpcVehicleBaseAi.VehicleAiSubTypeE.Merchant;
                case TrigerActionType.RunKillerSoldier: return NpcVehicleBaseAi.VehicleAiSubTypeE.KillerSoldier;
                case TrigerActionType.RunPizzaMan: return NpcVehicleBaseAi.VehicleAiSubTypeE.PizzaMan;
                case TrigerActionType.RunCarnaval: return NpcVehicleBaseAi.VehicleAiSubTypeE.Carnaval;
                default: return NpcVehicleBaseAi.VehicleAiSubTypeE.PestControl;
            }
        }

        /// <summary>Drives in a waiting vehicle of the subtype with its Normal crew.</summary>
        public static void DriveIn(NpcVehicleBaseAi.VehicleAiSubTypeE subType, string spawnerName = "")
        {
            NpcVehicleController.Instance.DriveInNpcVehicleSub(subType,
                new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Normal }, spawnerName);
        }
    }
}
