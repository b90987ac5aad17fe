using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.TaskManager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Runs scenes as the player does, in a fresh data folder, and keeps what the game logs.</summary>
    public sealed class Play : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly List<Exception> Errors = new List<Exception>();
        public readonly string DataDir;

        public Play(string dataDir = null)
        {
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Engine.Reset();
            // As a fresh process: no save loaded, options not yet read, no Twitch vote, no Steam stats in memory, the title menu first.
            Fresh(typeof(Assets.Scripts.Controllers.Game.SaveGame.SaveGameController));
            Fresh(typeof(Assets.Scripts.Controllers.Engine.GameOptionsController));
            Fresh(typeof(Assets.Scripts.Controllers.Game.Twitch.TwitchInteractionController));
            Steamworks.SteamUserStats.ResetAllStats(true);
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
            Assets.Scripts.Core.FrameManager.FrameCreator.CleanFixed();
            Assets.Scripts.Core.FrameManager.FrameCreator.CleanNormal();
            Assets.Scripts.Core.FrameManager.FrameCreator.CleanLateUpdate();
            // Task queues that outlive a scene (static, and the game controller's) start empty: the
            // frame lists they ticked in are cleared above, and a new process would make them anew.
            foreach (var type in typeof(AppLoaderMainMenu).Assembly.GetTypes())
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.FieldType == typeof(TaskExecutor) && !field.IsInitOnly && !type.ContainsGenericParameters)
                        field.SetValue(null, new TaskExecutor());
            typeof(GameController).GetField("taskManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameController.Instance, new TaskExecutor());
            Assets.Scripts.Controllers.Game.MenuInputManager.Instance.SetMenuContext(null);
            Assets.Scripts.Controllers.Game.MenuInputManager.Instance.SetSubmenuContext(null);
            Debug.Listener = (text, type) => Log.Add(text);
            Engine.ExceptionHandler = e => { Errors.Add(e); Log.Add("Exception: " + e); };
        }

        private static void Fresh(Type singleton)
        {
            singleton.GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, Activator.CreateInstance(singleton));
        }

        private const string Spawner = "<NpcSpawnerData><Label>{0}</Label><Position><x>{1}</x><y>100</y><z>0</z></Position>" +
            "<SpawnCycles>1</SpawnCycles><SpawnArea><x>0</x><y>0</y></SpawnArea><Pathes><string>{2}</string></Pathes>" +
            "<NpcAiType>{3}</NpcAiType><DefaultBehaviour>{4}</DefaultBehaviour><MaxNpcCount>1</MaxNpcCount></NpcSpawnerData>";

        /// <summary>Writes the level editor's file test2.xml, which each level start reads: a player
        /// spawner at x 100, guests at 140 (Chik), 180 and 250 (Guy), one target at 300.</summary>
        public Play LevelFile()
        {
            File.WriteAllText(Path.Combine(DataDir, "test2.xml"),
                "<WorkshopLevelData><BackGroundName>Lvl01</BackGroundName><TargetsList><TargetSpawnerData><Name>Node1</Name>" +
                "<Position><x>300</x><y>100</y><z>0</z></Position></TargetSpawnerData></TargetsList><NpcSpawnerList>" +
                string.Format(Spawner, "PlayerSpawner", 100, "Player", "Player", "") + string.Format(Spawner, "Guests1", 250, "Guy", "Normal", "DefaultForAllBeh") +
                string.Format(Spawner, "Guests2", 140, "Chik", "Normal", "DefaultForAllBeh") + string.Format(Spawner, "Guests3", 180, "Guy", "Normal", "DefaultForAllBeh") +
                "</NpcSpawnerList></WorkshopLevelData>");
            return this;
        }

        public Play Scene(string name, int frames = 120)
        {
            Engine.LoadScene(name);
            return Frames(frames);
        }

        private static readonly FieldInfo GameSeed = typeof(GameController).GetField("_currentGameSeed", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Runs n frames. The game draws its seed from the clock (New game, a level from the board, a
        /// restart); after each frame it is set to one value, the same for every test, so each run spawns alike.</summary>
        public Play Frames(int n)
        {
            for (int i = 0; i < n && !Engine.QuitRequested; i++)
            {
                Engine.Step();
                GameSeed.SetValue(GameController.Instance, 1);
            }
            return this;
        }

        public Play Key(KeyCode key, int after = 30)
        {
            Input.Press(key);
            return Frames(after);
        }

        /// <summary>The last text committed to a text mesh whose path ends with pathEnd.</summary>
        public string Text(string pathEnd)
        {
            for (int i = Log.Count - 1; i >= 0; i--)
            {
                var line = Log[i];
                if (!line.StartsWith("text ")) continue;
                int colon = line.IndexOf(": ", StringComparison.Ordinal);
                if (colon > 0 && line.Substring(5, colon - 5).EndsWith(pathEnd)) return line.Substring(colon + 2);
            }
            return null;
        }

        public bool Logged(string text)
        {
            return Log.Exists(l => l.Contains(text));
        }

        /// <summary>The game's registries of NPCs, objects and vehicles outlive a scene: a test that ends inside a
        /// level or the editor empties them as the game does when it leaves a level (QuitLevel), so that the next
        /// test's level, as a new process's, finds none (a registered vehicle type is not created again).</summary>
        public void Dispose()
        {
            Assets.Scripts.Controllers.Npc.NpcController.DestroyAllNpc();
            Assets.Scripts.Controllers.UObjects.UObjectsController.DestroyAllUObject();
            Assets.Scripts.Controllers.UObjects.NpcVehicleController.Instance.DestroyAllUObject();
            Debug.Listener = null;
            Engine.Reset();
        }
    }
}
