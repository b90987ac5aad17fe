using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Logic.TriggerActions;
using Assets.Scripts.SceneObjects;

namespace Assets.Scripts.Controllers.Game.TriggerController
{
    /// <summary>
    /// The level's trigger listeners. The game fires "kill", "kill_cop", "bomb", "tutorial_trap",
    /// "room_fire" and "use_phone"; Twitch fires "twitch" with the name of the action voted for.
    /// What a level offers follows from its vehicle spawners: a crew action exists only where a
    /// vehicle brings that crew.
    /// </summary>
    public class TriggerController
    {
        private const string TwitchTrigger = "twitch";

        private static readonly TriggerController _instance = new TriggerController();
        public static TriggerController Instance { get { return _instance; } }

        private readonly List<TriggerListener> _listeners = new List<TriggerListener>();

        /// <summary>Who comes when the player calls for special guests, in order of preference.</summary>
        private static readonly TriggerActions.TrigerActionType[] Guests =
        {
            TriggerActions.TrigerActionType.RunGoGoGirls,
            TriggerActions.TrigerActionType.RunRacer,
            TriggerActions.TrigerActionType.RunSimpleGirls,
            TriggerActions.TrigerActionType.RunBodyBilders,
            TriggerActions.TrigerActionType.RunPizzaMan,
            TriggerActions.TrigerActionType.RunCarnaval,
        };

        public static void Clear()
        {
            _instance._listeners.Clear();
        }

        public void CreateTriggerListenersAccordinglyToLevel()
        {
            _listeners.Clear();
            var crews = new List<NpcVehicleBaseAi.VehicleAiSubTypeE>();
            foreach (var spawner in GameController.Instance.LevelContainer.GetComponentsInChildren<SpawnerNpcVehicle>(true))
                crews.AddRange(spawner.npcVehicleAiSubType);

            // Killing cops can bring special agents; a fire brings the firemen.
            _listeners.Add(new TriggerListener("Special agents", "kill_cop", string.Empty, 3,
                TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunSpecialAgent), false));
            _listeners.Add(new TriggerListener("Firemen", "room_fire", string.Empty, 1,
                () => TriggerActions.DriveIn(NpcVehicleBaseAi.VehicleAiSubTypeE.Fireman), false));

            var guest = Guests.Where(e => crews.Contains(TriggerActions.GetVehicleSubType(e))).ToList();
            if (guest.Count > 0)
                _listeners.Add(new TriggerListener("Special guests", "use_phone", string.Empty, 1,
                    TriggerActions.GetActionByType(guest[0]), false));

            foreach (TriggerActions.TrigerActionType type in Enum.GetValues(typeof(TriggerActions.TrigerActionType)))
            {
                if (crews.Contains(TriggerActions.GetVehicleSubType(type)))
                    _listeners.Add(new TriggerListener(GetTwitchName(type), TwitchTrigger, type.ToString(), 1,
                        TriggerActions.GetActionByType(type), true));
            }
        }

        public void ProcessTriggerListener(string type, string value = "", int count = 1)
        {
            // A copy, as an action may start a new level's listeners.
            foreach (var listener in _listeners.ToList())
                listener.Process(type, value ?? string.Empty, count);
        }

        /// <summary>Offers the crew actions that Twitch has already played again.</summary>
        public void ClearCompletedActionType()
        {
            _listeners.Where(e => e.ForTwitch).ToList().ForEach(e => e.ClearCompleted());
        }

        public List<TriggerListener> GetTriggerListenerListAvailableForTwitch()
        {
            return _listeners.Where(e => e.ForTwitch && !e.Completed).ToList();
        }

        /// <summary>The name shown in the Twitch panel; chat may vote with it too.</summary>
        private static string GetTwitchName(TriggerActions.TrigerActionType type)
        {
            switch (type)
            {
                case TriggerActions.TrigerActionType.RunSecurity: return "Security";
                case TriggerActions.TrigerActionType.RunBikersRiot: return "Bikers riot";
                case TriggerActions.TrigerActionType.RunSimpleGirls: return "Girls";
                case TriggerActions.TrigerActionType.RunBodyBilders: return "Bodybuilders";
                case TriggerActions.TrigerActionType.RunBear: return "Bear";
                case TriggerActions.TrigerActionType.RunBearKiller: return "Killer bear";
                case TriggerActions.TrigerActionType.RunGoGoGirls: return "Go-go girls";
                case TriggerActions.TrigerActionType.RunRacer: return "Racer";
                case TriggerActions.TrigerActionType.RunSpecialAgent: return "Special agent";
                case TriggerActions.TrigerActionType.RunMerchant: return "Merchant";
                case TriggerActions.TrigerActionType.RunKillerSoldier: return "Killer soldier";
                case TriggerActions.TrigerActionType.RunPizzaMan: return "Pizza man";
                case TriggerActions.TrigerActionType.RunCarnaval: return "Carnival";
                default: return "Pest control";
            }
        }
    }
}
