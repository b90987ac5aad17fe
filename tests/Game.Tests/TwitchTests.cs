using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TwitchTests
    {
        /// <summary>The local chat server (stubs/TwitchChat) on a free port of 127.0.0.1.</summary>
        private sealed class Chat : IDisposable
        {
            private readonly TcpListener _listener;
            public readonly int Port;

            public Chat(int port = 0)
            {
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
                Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
                new Thread(() => TwitchChat.ChatServer.Accept(_listener)) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                _listener.Stop();
                TwitchChat.ChatServer.CloseAll();
            }
        }

        /// <summary>A viewer in the streamer's channel.</summary>
        private sealed class Viewer : IDisposable
        {
            private readonly TcpClient _tcp;
            private readonly StreamWriter _writer;
            private readonly StreamReader _reader;

            public Viewer(int port, string nick)
            {
                _tcp = new TcpClient("127.0.0.1", port);
                _tcp.ReceiveTimeout = 5000;
                _writer = new StreamWriter(_tcp.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                _reader = new StreamReader(_tcp.GetStream());
                Send("NICK " + nick);
                Send("JOIN #streamer");
                WaitFor(" JOIN #streamer");
            }

            public void Send(string line) { _writer.WriteLine(line); }

            /// <summary>The first line (from now on) that contains text.</summary>
            public string WaitFor(string text)
            {
                string line;
                while ((line = _reader.ReadLine()) != null)
                    if (line.Contains(text)) return line;
                return null;
            }

            public void Dispose() { _tcp.Close(); }
        }

        /// <summary>A saved game with level 1 open, Twitch on, its chat at the port; short votes.</summary>
        private static Play Board(int port)
        {
            var play = new Play();
            NpcVehicleController.Instance.DestroyAllUObject(); // as the game does on leaving a level; tests just end it
            SaveGameController.Instance.CreateNewSaveGameData();
            SaveGameController.Instance.GetSaveGameData().CompleteLevel(1);
            SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 1;
            SaveGameController.Instance.Save();
            PlayerPrefs.SetString("twitch", "on");
            PlayerPrefs.SetString("twitch_chat", "on");
            PlayerPrefs.SetString("twitch_nickname", "streamer");
            PlayerPrefs.SetInt("twitch_port", port);
            PlayerPrefs.Save();
            return play.Scene("MainMenu", 120);
        }

        /// <summary>Votes and pauses of 2 s (the options offer 1 to 3 min); on dispose the options
        /// are as a new process has them (Twitch off), since the options controller outlives a scene.</summary>
        private sealed class TwitchOptions : IDisposable
        {
            public TwitchOptions(bool shortVotes = true) { if (shortVotes) Set("00:02"); }

            public void Dispose()
            {
                Set("01:00");
                GameOptionsController.Instance.SetTwitchEnable(false);
                GameOptionsController.Instance.SetTwitchChatEnable(false);
                GameOptionsController.Instance.TwitchOauth = string.Empty;
                GameOptionsController.Instance.TwitchNickName = string.Empty;
            }

            private static void Set(string time)
            {
                GameOptionsController.Instance.SetTwitchVoteDuration(time);
                GameOptionsController.Instance.SetTwitchPauseDuration(time);
            }
        }

        /// <summary>Runs frames until the log holds text (the chat's lines come in on their own time).</summary>
        private static void Until(Play play, string text, int frames = 200)
        {
            for (int i = 0; i < frames && !play.Logged(text); i++)
            {
                Thread.Sleep(2);
                play.Frames(1);
            }
        }

        /// <summary>Viewers vote during the level's first vote; the chat's last line and the winner's index.</summary>
        private static int Vote(Play play, Chat chat, string[] votes, out string said)
        {
            using (var streamer = new Viewer(chat.Port, "viewer0"))
            {
                play.Key(KeyCode.Return, 60).Key(KeyCode.Return, 60).Key(KeyCode.Return, 1);
                Until(play, "activeList=3");
                Assert.NotNull(streamer.WaitFor("Place your votes in the chat! Use #1, #2, or #3 to vote"));
                for (int i = 0; i < votes.Length; i++)
                    using (var viewer = new Viewer(chat.Port, "viewer" + (i + 1)))
                        viewer.Send("PRIVMSG #streamer :" + votes[i]);
                Until(play, "CheckResults");
                said = play.Logged("ChangeTwitchActionTo=") ? streamer.WaitFor("EVENT ACTIVATED! ") : null;
                for (int i = 0; i < 3; i++)
                    if (play.Logged("ChangeTwitchActionTo=" + i)) return i;
                return -1;
            }
        }

        [Fact]
        public void ThreeViewersVotesInTheChatRunTheWinningEventOfALevelStartedFromTheBoard()
        {
            using (var chat = new Chat())
            using (var play = Board(chat.Port))
            using (new TwitchOptions())
            {
                string said;
                Assert.Equal(1, Vote(play, chat, new[] { "#2", "#1", "#2" }, out said));
                string title = play.Text("TwitchActionTitle1/Label");
                Assert.EndsWith(" #2", title);
                Assert.Equal("EVENT ACTIVATED! " + title.Substring(0, title.Length - 3), said.Substring(said.IndexOf(":EVENT") + 1).ToUpper());
                Assert.Equal("EVENT ACTIVATED", play.Text("TwitchInfo/Label"));
                Assert.Equal("66%", play.Text("TwitchActionProgress1/Label"));
                // The winner's crew is on its way: its vehicle, and no other, drives in.
                var driving = Array.FindAll(UnityEngine.Object.FindObjectsOfType<NpcVehicleBaseAi>(),
                    v => v.VehiclePhase != NpcVehicleBaseAi.DrivePhaseE.Reseted);
                Assert.Single(driving);
                Assert.Equal(title.StartsWith("RACER") ? NpcVehicleBaseAi.VehicleAiSubTypeE.Racer : title.StartsWith("GO-GO")
                    ? NpcVehicleBaseAi.VehicleAiSubTypeE.GoGoGirls : title.StartsWith("SPECIAL") ? NpcVehicleBaseAi.VehicleAiSubTypeE.SpecialAgent
                    : NpcVehicleBaseAi.VehicleAiSubTypeE.PestControl,
                    driving[0].VehicleData.NpcVehicleAiSubTypeList[0]);
                Assert.Empty(play.Errors);
            }
        }

        [Theory]
        [InlineData(new[] { "#1", "#3", "#3", "hello", "#4" }, 2)]
        [InlineData(new[] { "#3", "#2" }, 1)] // a tie goes to the first of the tied events
        [InlineData(new[] { "hello" }, -1)] // no votes, no event: the next vote starts at once
        public void VotesAreCountedAndTheMostVotedEventWins(string[] votes, int winner)
        {
            using (var chat = new Chat())
            using (var play = Board(chat.Port))
            using (new TwitchOptions())
            {
                string said;
                Assert.Equal(winner, Vote(play, chat, votes, out said));
                Assert.Equal(winner < 0 ? 2 : 1, play.Log.FindAll(l => l == "InitTwitchActions").Count);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void TheFirstVotesBarRunsOutWhenTheVoteCloses()
        {
            using (var chat = new Chat())
            using (var play = Board(chat.Port))
            using (new TwitchOptions())
            {
                play.Key(KeyCode.Return, 60).Key(KeyCode.Return, 60).Key(KeyCode.Return, 1);
                Until(play, "activeList=3");
                var bar = GameObject.Find("ProgressBg").GetComponent<tk2dClippedSprite>();
                float left = 1;
                for (int i = 0; i < 200 && !play.Logged("CheckResults"); i++)
                {
                    left = bar.ClipRect.width;
                    play.Frames(1);
                }
                Assert.True(play.Logged("CheckResults"));
                Assert.True(left < 0.05f, "the bar had " + left + " left when the vote closed");
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void WithoutTheChatServerThePanelShowsDisconnectedAndTheGameRetries()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (var play = Board(port))
            using (new TwitchOptions(false))
            {
                play.Key(KeyCode.Return, 60).Key(KeyCode.Return, 60).Key(KeyCode.Return, 30);
                Assert.Equal("DISCONECTED", play.Text("TwitchInfo/Label"));
                using (var chat = new Chat(port))
                {
                    Until(play, "activeList=3", 400);
                    Assert.Equal("NEW EVENT, VOTE NOW!", play.Text("TwitchInfo/Label"));
                }
                Thread.Sleep(50); // the server stopped: the game sees its connection close
                play.Frames(310);
                Assert.Equal("DISCONECTED", play.Text("TwitchInfo/Label"));
                Assert.Empty(play.Errors);
            }
        }

        /// <summary>A left click at a screen point (pressed one frame, let go the next).</summary>
        private static void Click(Play play, float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.Press(KeyCode.Mouse0);
            play.Frames(3);
        }

        [Fact]
        public void TheTwitchConfigPopUpStoresWhatThePlayerClicksAndTypes()
        {
            using (var play = new Play())
            using (new TwitchOptions(false))
            {
                // Options (NEW GAME is selected at first), then its seventh entry, Twitch config.
                play.Scene("MainMenu", 120).Key(KeyCode.DownArrow, 5).Key(KeyCode.Return, 60);
                for (int i = 0; i < 6; i++) play.Key(KeyCode.DownArrow, 5);
                play.Key(KeyCode.Return, 60);
                Click(play, 640, 580); // Twitch on
                Click(play, 640, 520);
                Input.Type("oauth:abc123");
                play.Frames(1).Key(KeyCode.Return, 2);
                Click(play, 640, 460);
                Input.Type("streamer");
                play.Frames(1).Key(KeyCode.Return, 2);
                Click(play, 640, 400); // chat on
                Click(play, 890, 310); // vote duration: next
                Click(play, 890, 250); // pause duration: next
                Assert.Equal("off", PlayerPrefs.GetString("twitch")); // nothing stored before Save
                Click(play, 790, 100); // Save
                Assert.Equal("on", PlayerPrefs.GetString("twitch"));
                Assert.Equal("on", PlayerPrefs.GetString("twitch_chat"));
                Assert.Equal("oauth:abc123", PlayerPrefs.GetString("twitch_oauth"));
                Assert.Equal("streamer", PlayerPrefs.GetString("twitch_nickname"));
                Assert.Equal(90, PlayerPrefs.GetInt("twitch_vote_duration"));
                Assert.Equal(90, PlayerPrefs.GetInt("twitch_pause_duration"));
                Assert.Null(GameObject.Find("Canvas")); // the pop-up is closed
                Assert.Empty(play.Errors);
            }
        }
    }
}
