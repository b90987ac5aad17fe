using App.View;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Cutscene.Controllers;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ImageFx = Assets.Scripts.Cutscene.Controllers.CutsceneImageController.ImageShowEffects;
using Overlay = Assets.Scripts.Cutscene.Controllers.CutsceneOverlayController;

namespace Game.Tests
{
    public class CutsceneTests
    {
        private static int Index(Play play, string text, int from = 0)
        {
            return play.Log.FindIndex(from, l => l.Contains(text));
        }

        [Fact]
        public void NewGamePlaysTheIntroThenStartsTheFirstLevel()
        {
            using (var play = new Play().Scene("MainMenu").Key(KeyCode.Return, 300))
            {
                Assert.Empty(play.Errors);
                int cut = Index(play, "Cutscene Intro");
                Assert.True(cut > Index(play, "start game"));
                Assert.True(Index(play, "ObjectiveText: OBJECTIVE: KILL THEM ALL!", cut) > cut);
                Assert.Equal(LevelManager.Levels.DevLv08Tutorial, LevelManager.Level);
            }
        }

        [Fact]
        public void AWonLevelPlaysItsCutsceneThenTheNextLevelStarts()
        {
            using (var play = new Play().Scene("MainMenu").Key(KeyCode.Return, 200))
            {
                GameController.Instance.WinGame();
                play.Frames(200);
                Assert.Empty(play.Errors);
                Assert.True(Index(play, "Cutscene FirstMurder") > Index(play, "GameController::WinGame"));
                Assert.Equal(LevelManager.Levels.Lvl01, LevelManager.Level);
            }
        }

        // The second button (FIRST) plays FirstMurder once level 1 is open; locked, it is skipped
        // and Return lands on BACK.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheGalleryPlaysAnUnlockedCutsceneAndComesBackToItsMenu(bool open)
        {
            using (var play = new Play())
            {
                if (open)
                {
                    SaveGameController.Instance.CreateNewSaveGameData();
                    SaveGameController.Instance.GetSaveGameData().NextLevel();
                    SaveGameController.Instance.Save();
                }
                // With a save the title menu starts on CONTINUE, else on NEW GAME: down to OPTIONS.
                play.Scene("MainMenu").Key(KeyCode.DownArrow, 10);
                if (open) play.Key(KeyCode.DownArrow, 10);
                play.Key(KeyCode.Return, 60);
                for (int i = 0; i < 4; i++) play.Key(KeyCode.DownArrow, 10);
                play.Key(KeyCode.Return, 60).Key(KeyCode.DownArrow, 10).Key(KeyCode.Return, 200);
                Assert.Empty(play.Errors);
                int cut = Index(play, "Cutscene FirstMurder");
                Assert.Equal(open, cut >= 0);
                if (open)
                {
                    Assert.True(Index(play, "CutscenesMenu/Menu/Buttons/Button1/Label: FIRST", cut) > cut);
                    Assert.True(Gui.TitleScrn.cutsceneMenu.IsShow());
                }
            }
        }

        /// <summary>The cutscene scene with its controllers set up, held open (its screenplay's end is not awaited).</summary>
        private static Play Cutscene()
        {
            var play = new Play();
            EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Intro;
            Engine.LoadScene("cutscene");
            Object.FindObjectOfType<EnterPointCutscene>().enabled = false;
            return play;
        }

        private static GameObject CutObject(string path)
        {
            return Object.FindObjectOfType<CutsceneComponent>().transform.Find(path).gameObject;
        }

        [Fact]
        public void TimersFireAfterTheirFramesOnceOrRepeatedly()
        {
            using (var play = Cutscene())
            {
                int once = 0, repeat = 0;
                CutsceneController.Pause(3, () => once++);
                CutsceneController.AddTimer(2, () => repeat++, false);
                play.Frames(2);
                Assert.Equal(new[] { 0, 1 }, new[] { once, repeat });
                play.Frames(5);
                Assert.Equal(new[] { 1, 3 }, new[] { once, repeat });
            }
        }

        [Fact]
        public void TheTypewriterShowsOneMoreCharacterPerPauseThenReportsDone()
        {
            using (var play = Cutscene())
            {
                var text = GameObject.Find("tk2dCamera/Cinematic/Text").GetComponent<tk2dTextMesh>();
                CutsceneTextController.ShowMessage("Hey", 5, 20, 3);
                play.Frames(1);
                foreach (var shown in new[] { "H", "He", "Hey" })
                {
                    play.Frames(5);
                    Assert.Equal(shown, text.text);
                }
                play.Frames(14);
                Assert.False(CutsceneTextController.IsShown);
                play.Frames(1);
                Assert.True(CutsceneTextController.IsShown);
                Assert.Equal("", text.text);
            }
        }

        [Theory]
        [InlineData(ImageFx.SimpleShow, true)]
        [InlineData(ImageFx.SimpleHide, false)]
        [InlineData(ImageFx.FadeIn, true)]
        [InlineData(ImageFx.FadeOut, false)]
        [InlineData(ImageFx.FadeInOut, false)]
        public void AnImageShowsOrFadesAndReportsDone(ImageFx effect, bool visible)
        {
            using (var play = Cutscene())
            {
                var img = CutObject("Scene/_BgFront");
                CutsceneImageController.ShowImage("_BgFront", effect, 10, 5, 5, 10);
                play.Frames(2);
                Assert.False(CutsceneImageController.IsShowed);
                play.Frames(40);
                Assert.True(CutsceneImageController.IsShowed);
                Assert.Equal(visible, img.activeSelf);
                Assert.Equal(1f, img.GetComponent<tk2dSprite>().color.a);
            }
        }

        [Fact]
        public void AnObjectMovesToItsPointAndReportsDone()
        {
            using (var play = Cutscene())
            {
                var cut = Object.FindObjectOfType<CutsceneComponent>().gameObject;
                var point = new GameObject("P1");
                point.transform.parent = CutObject("MovePoints").transform;
                point.transform.position = new Vector3(5, 6, 0);
                CutsceneMovementController.Init(cut);
                CutsceneMovementController.MoveObject("_BgFront", "P1", CutsceneMovementController.ObjectMoveDirection.To, 0.25f, 0, EaseType.Linear);
                play.Frames(2);
                Assert.False(CutsceneMovementController.IsMoved);
                play.Frames(20);
                Assert.True(CutsceneMovementController.IsMoved);
                Assert.Equal(new Vector3(5, 6, 0), CutObject("Scene/_BgFront").transform.position);
            }
        }

        [Theory]
        [InlineData(Overlay.OverlayAction.On, true)]
        [InlineData(Overlay.OverlayAction.Off, false)]
        [InlineData(Overlay.OverlayAction.FadeIn, true)]
        [InlineData(Overlay.OverlayAction.FadeOut, false)]
        [InlineData(Overlay.OverlayAction.FadeInOut, false)]
        public void TheOverlayActsAndReportsDone(Overlay.OverlayAction action, bool visible)
        {
            using (var play = Cutscene())
            {
                var overlay = Object.FindObjectOfType<tk2dCamera>().transform.Find("Cinematic/Overlay").gameObject;
                Overlay.OverlayScene(Overlay.OverlayTypes.WhiteRect, action, 10, 0, 5, 10);
                play.Frames(40);
                Assert.True(Overlay.IsShowed);
                Assert.Equal(visible, overlay.activeSelf);
                Assert.Equal(new Vector3(170f, 95f, 1f), overlay.transform.localScale);
            }
        }

        [Fact]
        public void TheCameraZoomsToItsPointAndReportsDone()
        {
            using (var play = Cutscene())
            {
                var point = CutObject("FocusPoints/Start").GetComponent<CutsceneZoomPoint>();
                point.Zoom = 2f;
                point.Location = new Vector2(3, 4);
                CutsceneZoomController.ZoomToPoint("Start", 0.5f, 0.5f, EaseType.Linear);
                play.Frames(10);
                Assert.False(CutsceneZoomController.IsZoomed);
                play.Frames(25);
                Assert.True(CutsceneZoomController.IsZoomed);
                var camera = Object.FindObjectOfType<tk2dCamera>();
                Assert.Equal(2f, camera.ZoomFactor);
                Assert.Equal(new Vector3(3, 4, -10), camera.transform.position);
            }
        }
    }
}
