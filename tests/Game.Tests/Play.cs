using System;
using System.Collections.Generic;
using System.IO;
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
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu; // as a new process has it
            Debug.Listener = (text, type) => Log.Add(text);
            Engine.ExceptionHandler = e => { Errors.Add(e); Log.Add("Exception: " + e); };
        }

        public Play Scene(string name, int frames = 120)
        {
            Engine.LoadScene(name);
            return Frames(frames);
        }

        public Play Frames(int n)
        {
            Engine.Run(n);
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

        public void Dispose()
        {
            Debug.Listener = null;
            Engine.Reset();
        }
    }
}
