using System.IO;
using System.Linq;
using App.View;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Core.Localization;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests
    {
        private const KeyCode Down = KeyCode.DownArrow, Enter = KeyCode.Return, Esc = KeyCode.Escape;

        private static Play Press(Play play, params KeyCode[] keys)
        {
            foreach (var key in keys) play.Key(key, 10);
            return play.Frames(30);
        }

        private static Play Start(Play play = null, string prefs = null, bool save = false)
        {
            play = play ?? new Play();
            if (prefs != null) File.WriteAllText(Path.Combine(play.DataDir, "playerprefs.txt"), prefs);
            if (save)
            {
                SaveGameController.Instance.CreateNewSaveGameData();
                SaveGameController.Instance.GetSaveGameData().CompleteLevel(1);
                SaveGameController.Instance.Save();
            }
            return play.Scene("MainMenu", 120);
        }

        // Whether a menu button shows its Over or Disable sprite.
        private static bool Shows(string button, string sprite)
        {
            return GameObject.Find(button).transform.Find("Bg/" + sprite).gameObject.activeSelf;
        }

        private static float Volume(string clip)
        {
            return Object.FindObjectsOfType<AudioSource>().Last(s => s.clip.name == clip && s.isPlaying).volume;
        }

        [Fact]
        public void TitleMenuShowsItsButtonsAtTheStart()
        {
            using var play = Start();
            Assert.Empty(play.Errors);
            Assert.Equal("NEW GAME", play.Text("TitleScreenMenu/Menu/Buttons/Button1/Label"));
            Assert.Equal("OPTIONS", play.Text("TitleScreenMenu/Menu/Buttons/Button2/Label"));
        }

        [Fact]
        public void SplashSequenceEndsOnTheTitleMenu()
        {
            // Nothing in the game sets ShowSplash; the branch runs when it is set.
            var play = new Play();
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.ShowSplash;
            using (play.Scene("MainMenu", 100))
            {
                Assert.True(GameObject.Find("Splash0").activeSelf);
                Assert.Null(play.Text("TitleScreenMenu/Menu/Buttons/Button1/Label"));
                play.Frames(400);
                Assert.Empty(play.Errors);
                Assert.Equal("NEW GAME", play.Text("TitleScreenMenu/Menu/Buttons/Button1/Label"));
            }
        }

        [Theory]
        [InlineData(Localisator.LocalisationE.English, "New game", "New game")]
        [InlineData(Localisator.LocalisationE.Deuche, "New game", "Neues Spiel")]
        [InlineData(Localisator.LocalisationE.Russian, "New game", "Новая игра")]
        [InlineData(Localisator.LocalisationE.Romanian, "New game", "Joc nou")]
        [InlineData(Localisator.LocalisationE.Deuche, "no such text", "no such text")]
        public void TranslAnswersTheLanguagesTextOrTheKey(Localisator.LocalisationE language, string key, string text)
        {
            Localisator.Localisation = language;
            try { Assert.Equal(text, Lang.Transl(key)); }
            finally { Localisator.Localisation = Localisator.LocalisationE.English; }
        }

        [Fact]
        public void StoredLanguageShowsTheTitleMenuInIt()
        {
            using var play = Start(prefs: "language\ts:de\n");
            Assert.Equal("NEUES SPIEL", play.Text("TitleScreenMenu/Menu/Buttons/Button1/Label"));
            Assert.Equal("OPTIONEN", play.Text("TitleScreenMenu/Menu/Buttons/Button2/Label"));
        }

        [Fact]
        public void LanguageChosenAndConfirmedReloadsTheMenuInIt()
        {
            // Options → Language → DE → the pop-up's Save.
            using var play = Press(Start(), Down, Enter, Down, Down, Down, Enter, Down, Down, Enter, Down, Enter).Frames(60);
            Assert.Equal("de", PlayerPrefs.GetString("language"));
            Assert.Equal("NEUES SPIEL", play.Text("TitleScreenMenu/Menu/Buttons/Button1/Label"));
            Assert.Empty(play.Errors);
        }

        [Theory]
        [InlineData(0, KeyCode.RightArrow, "resolution", "1600x900")]
        [InlineData(1, KeyCode.RightArrow, "fullscreen", "yes")]
        [InlineData(2, KeyCode.LeftArrow, "musicVolume", "90")]
        [InlineData(3, KeyCode.LeftArrow, "soundVolume", "90")]
        [InlineData(4, KeyCode.LeftArrow, "voiceoverVolume", "90")]
        public void VideoAndAudioStepShowsStoresAndAppliesTheOption(int row, KeyCode step, string key, string stored)
        {
            using var play = Press(Start(), Down, Enter, Enter);
            for (int i = 0; i < row; i++) play.Key(Down, 10);
            Press(play, step);
            Assert.Equal(stored.ToUpper(), play.Text("VideoAudioOptions/Menu/Buttons/Button" + row + "/Submenu/Label"));
            Assert.Equal(stored, key.EndsWith("Volume") ? PlayerPrefs.GetInt(key).ToString() : PlayerPrefs.GetString(key));
            Assert.Equal(PlayerPrefs.GetString("resolution"), Screen.width + "x" + Screen.height);
            Assert.Equal(PlayerPrefs.GetString("fullscreen") == "yes", Screen.fullScreen);
            Assert.Empty(play.Errors);
        }

        [Fact]
        public void MusicVolumeFollowsTheOptionAndIsReadAtTheNextStart()
        {
            string dir;
            using (var play = Press(Start(), Down, Enter, Enter))
            {
                Assert.Equal(0.5f, Volume("main_menu"), 3);
                Press(play, Down, Down, KeyCode.LeftArrow);
                Assert.Equal(0.45f, Volume("main_menu"), 3);
                dir = play.DataDir;
            }
            using (var play = Press(Start(new Play(dir)), Down, Enter, Enter))
            {
                Assert.Equal("90", play.Text("VideoAudioOptions/Menu/Buttons/Button2/Submenu/Label"));
                Assert.Equal(0.45f, Volume("main_menu"), 3);
            }
        }

        [Fact]
        public void MenuClickPlaysGuiClickOnTheEffectsChannelAtTheSoundVolume()
        {
            using var play = Press(Start(prefs: "musicVolume\ti:30\nsoundVolume\ti:60\n"), Down);
            // Effects: the sound option at the channel's full level (Menu would give 0.3 × 0.5).
            Assert.Equal(0.6f, Volume("gui_click"), 3);
        }

        [Fact]
        public void ContinueIsOffWithoutASave()
        {
            using var play = Start();
            Assert.True(Shows("TitleScreenMenu/Menu/Buttons/Button0", "Disable"));
            Press(play, KeyCode.UpArrow);
            Assert.False(Shows("TitleScreenMenu/Menu/Buttons/Button0", "Over"));
            Assert.True(Shows("TitleScreenMenu/Menu/Buttons/Button1", "Over"));
        }

        [Fact]
        public void ContinueWithASaveOpensTheBoard()
        {
            using var play = Press(Start(save: true), Enter).Frames(60);
            Assert.True(Gui.BoardScrn.IsShow());
            Assert.Empty(play.Errors);
        }

        [Fact]
        public void NewGameOverASaveAsksFirst()
        {
            using var play = Press(Start(save: true), Down, Enter);
            Assert.Equal("START NEW GAME", play.Text("PopUpWindow/MessageContainer/MessageTitleText/Label"));
            Press(play, Esc);
            Assert.False(Gui.TitleScrn.rewriteSaveGamePopUp.IsShow());
            Assert.Equal("MainMenu", Engine.LoadedLevelName);
            Assert.True(SaveGameController.Instance.GetSaveGameData().IsLevelOpen(1));
        }

        [Theory]
        [InlineData(1, "ControlsMenu/Controls/Keyboard/TitleF", "USE ITEM")]
        [InlineData(2, "CreditsMenu/Menu/Buttons/Button0/Label", "BACK")]
        [InlineData(4, "CutscenesMenu/Menu/Buttons/Button0/Label", "INTRO")]
        [InlineData(5, "AchievementsMenu/Menu/Buttons/Button0/Label", "BACK")]
        [InlineData(6, "PopUpWindowTwitch/MessageContainer/MessageTitleText/Label", "TWITCH CONFIG")]
        public void OptionsEntryOpensItsMenu(int row, string pathEnd, string text)
        {
            using var play = Press(Start(), Down, Enter);
            for (int i = 0; i < row; i++) play.Key(Down, 10);
            Press(play, Enter);
            Assert.Equal(text, play.Text(pathEnd));
            Assert.Empty(play.Errors);
        }

        [Fact]
        public void BackReturnsToThePreviousMenu()
        {
            using var play = Press(Start(), Down, Enter, Down, Enter);
            Assert.True(Gui.TitleScrn.controlsMenu.IsShow());
            Press(play, Esc);
            Assert.False(Gui.TitleScrn.controlsMenu.IsShow());
            Assert.True(Gui.TitleScrn.optionsMenu.IsShow());
            Press(play, Esc);
            Assert.False(Gui.TitleScrn.optionsMenu.IsShow());
        }

        [Fact]
        public void CutscenesAreLockedByTheSave()
        {
            // Continue comes first with a save: Options is two down.
            using var play = Press(Start(save: true), Down, Down, Enter, Down, Down, Down, Down, Enter);
            Assert.False(Shows("CutscenesMenu/Menu/Buttons/Button1", "Disable"));
            Assert.True(Shows("CutscenesMenu/Menu/Buttons/Button2", "Disable"));
        }

        [Fact]
        public void QuitAsksThenDesktopEndsThePlayer()
        {
            using var play = Press(Start(), Down, Down, Enter);
            Assert.Equal("QUIT GAME", play.Text("PopUpWindowRed/MessageContainer/MessageTitleText/Label"));
            Press(play, Enter);
            Assert.False(Gui.TitleScrn.quitPopUp.IsShow());
            Press(play, Enter, Down, Enter);
            Assert.True(Engine.QuitRequested);
        }
    }
}
