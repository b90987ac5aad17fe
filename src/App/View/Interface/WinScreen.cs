/*
 * Runs the end-of-level results screen. On show it reveals the title and flyer for the played
 * level, slides six score lines into place, and then starts a timed chain. The task queue fills in
 * the five category scores one by one while a running total builds in the sixth line. The flyer
 * then cracks open, a knife slides in with a blood animation, and finally the menu and the
 * continue sign appear, while lens flares drift and pulse in the background. Hiding the screen
 * puts moved elements back and stops the looping flare tweens, so later shows start from the same
 * state.
 */
using System;
using UnityEngine;
using App.View.Screens;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.Localization;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Path;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.View.Menu;
using Assets.Scripts.Controllers.InputButton;

namespace App.View.Interface
{
	public class WinScreen : ScreenComponent
	{
		/// <summary>
		/// Number of level title and flyer children looked up in the prefab; PlayedLevelNum must
		/// stay below it or SetTitle and SetFlyer index past the arrays.
		/// </summary>
		private const int MAIN_CAMPAIGN_LEVEL_COUNT = 21;
	
        /// <summary>
        /// Queue for the timed reveal steps built in AnimateScore; StopAll empties it.
        /// </summary>
        private TaskExecutor taskManager = new TaskExecutor();
        private WinScreenMenu winScreenMenu = new WinScreenMenu();

        public WinScreen()
			: base(string.Empty, 60)
		{
		}

        public override void PreInit()
        {
            SetBundlPrefab("screen", "WinScreen");
        }
		
        GameObject optionBg;
        GameObject controlsHelp;

        GameObject assetRoot;

        GameObject[] scoreLines;
        GameObject clearedSign;

        GameObject[] lensFlares;
        /// <summary>
        /// Holds the three pulse controllers RunLansflares creates so OnHide can destruct them;
        /// entries stay null until the first show.
        /// </summary>
        Alpha[] lensFlareAlphas = new Alpha[3];

        GameObject[] scores;
        tk2dTextMesh[] scoreLabel;
        tk2dTextMesh[] scoreLabelShadow;

        GameObject[] titles;
        tk2dTextMesh[] titleLabel;
        tk2dTextMesh[] titleLabelShadow;

        GameObject[] levelTitles;
        GameObject[] levelFlyers;

        GameObject flyerCrackContainer;
        tk2dClippedSprite crack1;
        tk2dClippedSprite crack2;

        int total;

        GameObject knifeContainer;

        GameObject infoSignSelect;
        tk2dSpriteAnimator blood;
		
		tk2dTextMesh timeTitle;
		tk2dTextMesh timeTitleShadow;
		tk2dTextMesh timeValue;
		tk2dTextMesh timeValueShadow;
		
        tk2dSpriteAnimator infoSignSelectAnimation;
		
		public Action OnContinue;

        /// <summary>
        /// Looks up every child the screen drives by name, so the prefab must contain Line0 to
        /// Line5, Lens0 to Lens6 and Level0 to Level20 under the named containers. It also sets the
        /// starting state: knife, cleared sign and continue sign hidden, score labels empty.
        /// </summary>
        protected override void InitChilds()
        {
            flyerCrackContainer = GOManager.GetChildByName(_clip, "FlyerCrackContainer");
            crack1 = GOManager.GetChildByName(flyerCrackContainer, "Crack1").GetComponent<tk2dClippedSprite>();
            crack2 = GOManager.GetChildByName(flyerCrackContainer, "Crack2").GetComponent<tk2dClippedSprite>();

            knifeContainer = GOManager.GetChildByName(_clip, "KnifeContainer");
            knifeContainer.SetActive(false);
            blood = GOManager.GetChildByName(knifeContainer, "Blood").GetComponent<tk2dSpriteAnimator>();

            GameObject scorreContainer = GOManager.GetChildByName(_clip, "ScoreContainer");

            scoreLines = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                scoreLines[i] = GOManager.GetChildByName(scorreContainer, "Line" + i);
            }

            GameObject lensFlareContainer = GOManager.GetChildByName(_clip, "LensFlareContainer");

            lensFlares = new GameObject[7];

            for (int i = 0; i < 7; i++)
            {
                lensFlares[i] = GOManager.GetChildByName(lensFlareContainer, "Lens" + i);
            }

            clearedSign = GOManager.GetChildByName(_clip, "ClearedSign");
            clearedSign.SetActive(false);

            scores = new GameObject[6];
            scoreLabel = new tk2dTextMesh[6];
            scoreLabelShadow = new tk2dTextMesh[6];

            titles = new GameObject[6];
            titleLabel = new tk2dTextMesh[6];
            titleLabelShadow = new tk2dTextMesh[6];

            for (int i = 0; i < 6; i++)
            {
                scores[i] = GOManager.GetChildByName(scoreLines[i], "Score");
                scoreLabel[i] = GOManager.GetChildByName(scores[i], "Label").GetComponent<tk2dTextMesh>();
                scoreLabelShadow[i] = GOManager.GetChildByName(scores[i], "LabelShadow").GetComponent<tk2dTextMesh>();
                // Scores start blank; AnimateRegularScoreLine fills each one when its turn in the
                // queue comes.
                SetScoreText(scoreLabel[i], scoreLabelShadow[i], string.Empty);

                titles[i] = GOManager.GetChildByName(scoreLines[i], "Title");
                titleLabel[i] = GOManager.GetChildByName(titles[i], "Label").GetComponent<tk2dTextMesh>();
                titleLabelShadow[i] = GOManager.GetChildByName(titles[i], "LabelShadow").GetComponent<tk2dTextMesh>();
            }

            levelTitles = new GameObject[MAIN_CAMPAIGN_LEVEL_COUNT];
            GameObject levelTitleContainer = GOManager.GetChildByName(_clip, "LevelTitle");

            for (int i = 0; i < MAIN_CAMPAIGN_LEVEL_COUNT; i++)
            {
                GameObject levelTitle = GOManager.GetChildByName(levelTitleContainer, "Level" + i);
                levelTitles[i] = levelTitle;
            }

            levelFlyers = new GameObject[MAIN_CAMPAIGN_LEVEL_COUNT];
            GameObject levelFlyerContainer = GOManager.GetChildByName(_clip, "LevelFlyer");

            for (int i = 0; i < MAIN_CAMPAIGN_LEVEL_COUNT; i++)
            {
                GameObject levelFlyer = GOManager.GetChildByName(levelFlyerContainer, "Level" + i);
                levelFlyers[i] = levelFlyer;
            }

            GameObject infoSigns = GOManager.GetChildByName(_clip, "InfoSigns");

            infoSignSelect = GOManager.GetChildByName(infoSigns, "InfoSignSelect");
            infoSignSelectAnimation = GOManager.GetChildByName(infoSignSelect, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            infoSignSelectAnimation.Play(InputButtonSignController.Instance.GetAdvanceButton());
            infoSignSelect.SetActive(false);

            tk2dTextMesh infoTitle = GOManager.GetChildByName(infoSignSelect, "Title").GetComponent<tk2dTextMesh>();
            infoTitle.text = Lang.Transl("continue").ToUpper();

            // Title order fixes what each index means elsewhere: 0 to 4 are the categories
            // AnimateScore fills in this order, 5 is the overall total kept by AnimateScoreLine6.
            SetScoreText(titleLabel[0], titleLabelShadow[0], Lang.Transl("kills").ToUpper());
            SetScoreText(titleLabel[1], titleLabelShadow[1], Lang.Transl("combo").ToUpper());
            SetScoreText(titleLabel[2], titleLabelShadow[2], Lang.Transl("traps").ToUpper());
            SetScoreText(titleLabel[3], titleLabelShadow[3], Lang.Transl("escape").ToUpper());
            SetScoreText(titleLabel[4], titleLabelShadow[4], Lang.Transl("time bonus").ToUpper());
            SetScoreText(titleLabel[5], titleLabelShadow[5], Lang.Transl("overall").ToUpper());

			GameObject timeContainer = GOManager.GetChildByName(_clip, "TimeContainer");
			
			GameObject timeTitleContainer = GOManager.GetChildByName(timeContainer, "Title");
            timeTitle = GOManager.GetChildByName(timeTitleContainer, "Label").GetComponent<tk2dTextMesh>();
            timeTitleShadow = GOManager.GetChildByName(timeTitleContainer, "LabelShadow").GetComponent<tk2dTextMesh>();
            // The time title is written once here; only the value changes per show.
            string titleTime = Lang.Transl("time").ToUpper();
            timeTitle.text = titleTime;
            timeTitle.Commit();
            timeTitleShadow.text = titleTime;
            timeTitleShadow.Commit();

            GameObject timeValueContainer = GOManager.GetChildByName(timeContainer, "Score");
            timeValue = GOManager.GetChildByName(timeValueContainer, "Label").GetComponent<tk2dTextMesh>();
            timeValueShadow = GOManager.GetChildByName(timeValueContainer, "LabelShadow").GetComponent<tk2dTextMesh>();


            winScreenMenu.Init(59);
		}

        protected override void DestructChilds()
        {
        }

        public override void OnCompleteShow()
        {
            base.OnCompleteShow();
           

        }

        /// <summary>
        /// Title and flyer are set before the score lines start moving; the rest of the reveal is
        /// chained from AnimateScoreLines.
        /// </summary>
        protected override void OnShow()
        {
            SetTitle();
            SetFlyer();

            AnimateScoreLines();
            
            SetTimeValue(GameController.Instance.FinishTime);

        }

        /// <summary>
        /// Resets what the show animations moved or filled. The flare tweens loop forever and the
        /// pulse callbacks restart each other, so both are stopped here or they would keep running
        /// while hidden.
        /// </summary>
        protected override void OnHide()
        {
            RestoreDefaultPosition();

            foreach (var lensFlare in lensFlares)
            {
                HOTween.Kill(lensFlare.transform);
            }

            foreach (var alpha in lensFlareAlphas)
            {
                if (alpha != null)
                {
                    alpha.Destruct();
                }
            }
        }

        /// <summary>
        /// Drops the queued reveal steps that have not run yet.
        /// </summary>
        public void StopAll()
        {
            taskManager.Clean();

        }

        void AnimateScoreLines()
        {
            Sequence sLine = new Sequence(new SequenceParms()
                .OnComplete(() =>
                {
                    AnimateScore();
                }));

            int targetY = 230;

            for (int i = 0; i < 5; i++)
            {
                sLine.Append(HOTween.To(scoreLines[i].transform, 0.15f, new TweenParms().Prop("localPosition", new Vector3(0, targetY, 0), true).Ease(EaseType.EaseInOutSine)));
                targetY = targetY - 25;
            }

            sLine.Append(HOTween.To(scoreLines[5].transform, 0.15f, new TweenParms().Prop("localPosition", new Vector3(0, 100, 0), true).Ease(EaseType.EaseOutBounce)));

            sLine.Play();

            RunLansflares();
        }

        /// <summary>
        /// Queues the reveal steps with a pause between each: the five category scores in title
        /// order, then the cracks, then after a longer pause the menu and continue sign. All steps
        /// run through taskManager, so StopAll cancels whatever is still waiting.
        /// </summary>
        void AnimateScore()
        {
            taskManager.AddInstantTask(new TaskAction(() => { AnimateRegularScoreLine(0, GameController.Instance.ScoreKills); }), false);
            taskManager.Pause(15);

            taskManager.AddInstantTask(new TaskAction(() => { AnimateRegularScoreLine(1, GameController.Instance.ScoreCombo); }), false);
            taskManager.Pause(15);

            taskManager.AddInstantTask(new TaskAction(() => { AnimateRegularScoreLine(2, GameController.Instance.ScoreTraps); }), false);
            taskManager.Pause(15);

            taskManager.AddInstantTask(new TaskAction(() => { AnimateRegularScoreLine(3, GameController.Instance.ScoreEscape); }), false);
            taskManager.Pause(15);

            taskManager.AddInstantTask(new TaskAction(() => { AnimateRegularScoreLine(4, GameController.Instance.ScoreTimeBonus); }), false);
            taskManager.Pause(15);

            taskManager.AddInstantTask(new TaskAction(() => { AnimateFlyerCracks(); }), false);

            taskManager.Pause(20);

            taskManager.AddInstantTask(new TaskAction(() =>
            {
                winScreenMenu.Show();
                infoSignSelect.SetActive(true);
            }), false);
        }

        void AnimateClearedSign()
        {
        }

        /// <summary>
        /// Writes the category score, adds it to the total, and pulses the score: a relative +0.2
        /// scale followed by -0.2 brings it back to its starting scale after 0.2 seconds.
        /// </summary>
        void AnimateRegularScoreLine(int index, int score)
        {
            SetScoreText(scoreLabel[index], scoreLabelShadow[index], score.ToString());

            AnimateScoreLine6(score);

            Sequence sScore = new Sequence(new SequenceParms()
                .OnComplete(() =>
                {

                }));

            sScore.Append(HOTween.To(scores[index].transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.2f, 0.2f, 0f), true).Ease(EaseType.EaseInOutSine)));
            sScore.Append(HOTween.To(scores[index].transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(-0.2f, -0.2f, 0f), true).Ease(EaseType.EaseInOutSine)));
            sScore.Play();
        }

        /// <summary>
        /// Adds score to total and shows the new sum with the same pulse. For example kills 120
        /// then combo 40 show 120 and then 160 in the overall line.
        /// </summary>
        void AnimateScoreLine6(int score)
        {
            total += score;
            Debug.Log("AnimateScoreLine6=" + score + " tot=" + total);
            SetScoreText(scoreLabel[5], scoreLabelShadow[5], total.ToString());

            Sequence sScore = new Sequence(new SequenceParms()
                .OnComplete(() =>
                {

                }));

            sScore.Append(HOTween.To(scores[5].transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.2f, 0.2f, 0f), true).Ease(EaseType.EaseInOutSine)));
            sScore.Append(HOTween.To(scores[5].transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(-0.2f, -0.2f, 0f), true).Ease(EaseType.EaseInOutSine)));
            sScore.Play();
        }

        void Test()
        {
            Debug.Log("text");
        }

        void PlaySound()
        {
        }

        /// <summary>
        /// Each of the seven flares follows the path on its HOPath component, restarting forever
        /// with durations of 30 to 60 seconds. Flares 1, 2 and 4 also pulse: each fade's callback
        /// starts the opposite fade, so they swing between the targets 1 and 0.5 until OnHide
        /// destructs them.
        /// </summary>
        void RunLansflares()
        {
            HOTween.To(lensFlares[0].transform, 60.0f, new TweenParms().Prop("position", lensFlares[0].GetComponent<HOPath>().MakePlugVector3Path()).Ease(EaseType.Linear).Loops(-1, LoopType.Restart).Delay(0.0f));
            HOTween.To(lensFlares[1].transform, 40.0f, new TweenParms().Prop("position", lensFlares[1].GetComponent<HOPath>().MakePlugVector3Path()).Ease(EaseType.Linear).Loops(-1, LoopType.Restart).Delay(0.0f));
            HOTween.To(lensFlares[2].transform, 30.0f, new TweenParms().Prop("position", lensFlares[2].GetComponent<HOPath>().MakePlugVector3Path()).Ease(EaseType.Linear).Loops(-1, LoopType.Restart).Delay(0.0f));

            HOTween.To(lensFlares[3].transform, 40.0f, new TweenParms().Prop("position", lensFlares[3].GetComponent<HOPath>().MakePlugVector3Path()).Ease(EaseType.Linear).Loops(-1, LoopType.Restart).Delay(0.0f));
            HOTween.To(lensFlares[4].transform, 50.0f, new TweenParms().Prop("position", lensFlares[4].GetComponent<HOPath>().MakePlugVector3Path()).Ease(EaseType.Linear).Loops(-1, LoopType.Restart).Delay(0.0f));
            HOTween.To(lensFlares[5].transform, 50.0f, new TweenParms().Prop("position", lensFlares[5].GetComponent<HOPath>().MakePlugVector3Path()).Ease(EaseType.Linear).Loops(-1, LoopType.Restart).Delay(0.0f));
            HOTween.To(lensFlares[6].transform, 60.0f, new TweenParms().Prop("position", lensFlares[6].GetComponent<HOPath>().MakePlugVector3Path()).Ease(EaseType.Linear).Loops(-1, LoopType.Restart).Delay(0.0f));

            Alpha alpha1 = lensFlareAlphas[0] = new Alpha(lensFlares[1]);
            alpha1.OnFadeIn = () =>
            {
                alpha1.FadeOut(0.5, 10);
            };
            alpha1.OnFadeOut = () =>
            {
                alpha1.FadeIn(1, 10);
            };


            alpha1.FadeIn(1, 5, true);

            Alpha alpha2 = lensFlareAlphas[1] = new Alpha(lensFlares[2]);
            alpha2.OnFadeIn = () =>
            {
                alpha2.FadeOut(0.5, 10);
            };
            alpha2.OnFadeOut = () =>
            {
                alpha2.FadeIn(1, 10);
            };
            alpha2.FadeIn(1, 5, true);

            Alpha alpha3 = lensFlareAlphas[2] = new Alpha(lensFlares[4]);
            alpha3.OnFadeIn = () =>
            {
                alpha3.FadeOut(0.5, 10);
            };
            alpha3.OnFadeOut = () =>
            {
                alpha3.FadeIn(1, 10);
            };
            alpha3.FadeIn(1, 5, true);

        }

        /// <summary>
        /// Opens crack1 and then crack2 with relative tweens that add Rect(0, 0, 1, 1) to each clip
        /// rect, 0.3 seconds each; the sound and knife follow only after both are done.
        /// </summary>
        void AnimateFlyerCracks()
        {


            Sequence sCrack = new Sequence(new SequenceParms()
                .OnComplete(() =>
                    {
                        PlayFlyerCracksSound();
                        AnimateKnife();
                    }));

            sCrack.Append(HOTween.To(crack1, 0.3f, new TweenParms().Prop("ClipRect", new Rect(0, 0, 1, 1), true).Ease(EaseType.EaseInOutSine)));
            sCrack.Append(HOTween.To(crack2, 0.3f, new TweenParms().Prop("ClipRect", new Rect(0, 0, 1, 1), true).Ease(EaseType.EaseInOutSine)));

            sCrack.Play();


            
        }

        private void PlayFlyerCracksSound()
        {
            AudioController.Instance.PlayAudio(AudioController.Instance.S_KNIFE_KILL, AudioController.ChannelTypeE.Effects, false, false);
        }

        /// <summary>
        /// From tween: the knife jumps to an offset of 710, 440 from its resting local position and
        /// slides back over 0.1 seconds, and the blood animation plays once it lands.
        /// </summary>
        void AnimateKnife()
        {
            knifeContainer.SetActive(true);

            HOTween.From(knifeContainer.transform, 0.1f, new TweenParms().Prop("localPosition", new Vector3(710, 440, 0), true).Ease(EaseType.EaseInOutSine).OnComplete(() =>
            {
                PlaySound();
                blood.Play();
            }));
        }


        /// <summary>
        /// Label and shadow always get the same text; Commit makes tk2d rebuild the text mesh so
        /// the change shows.
        /// </summary>
        void SetScoreText(tk2dTextMesh label, tk2dTextMesh labelShadow, string text)
        {
            label.text = text;
            label.Commit();

            labelShadow.text = text;
            labelShadow.Commit();
        }

        /// <summary>
        /// Undoes what the show animations change so the relative tweens start from the same place
        /// next time: lines back to zero, score texts blank, crack clip widths back to 0, knife
        /// hidden, total zeroed. Title labels and the time value are left as they are.
        /// </summary>
        void RestoreDefaultPosition()
        {
            foreach (var t in scoreLines)
            {
                t.transform.localPosition = Vector3.zero;
            }

            foreach (var t in scoreLabel)
            {
                t.text = string.Empty;
                t.Commit();
            }

            foreach (var t in scoreLabelShadow)
            {
                t.text = string.Empty;
                t.Commit();
            }

            crack1.ClipRect = new Rect(0, 0, 0, 1);
            crack2.ClipRect = new Rect(0, 0, 0, 1);
            knifeContainer.SetActive(false);

            total = 0;
        }

        /// <summary>
        /// Hides every level title and shows only the one at PlayedLevelNum; null entries are
        /// skipped, but an index outside 0 to 20 throws.
        /// </summary>
        public void SetTitle()
        {
            foreach (GameObject g in levelTitles)
            {
                if (g != null)
                {
                    g.SetActive(false);
                }
            }

            int levelIndex = SaveGameController.Instance.GetSaveGameData().PlayedLevelNum;
            Debug.Log("levelIndex=" + levelIndex);
            if (levelTitles[levelIndex] != null) levelTitles[levelIndex].SetActive(true);
        }

        /// <summary>
        /// Same selection as SetTitle, applied to the flyer graphics.
        /// </summary>
        public void SetFlyer()
        {
            foreach (GameObject g in levelFlyers)
            {
                if (g != null)
                {
                    g.SetActive(false);
                }
            }

            int levelIndex = SaveGameController.Instance.GetSaveGameData().PlayedLevelNum;
            if (levelFlyers[levelIndex] != null) levelFlyers[levelIndex].SetActive(true);
        }

        /// <summary>
        /// time is divided by 60 and split into hours, minutes and seconds, each padded to two
        /// digits. For example 7500 gives 125, so 0 hours, 2 minutes and 5 seconds, shown as
        /// 00:02:05. Seconds keep their fraction until the int cast truncates it.
        /// </summary>
        void SetTimeValue(int time)
        {
            double t = (time / 60f);

            double hours = System.Math.Floor(t / 3600);
            double min = System.Math.Floor((t - (hours * 3600)) / 60);
            double sec = t - ((hours * 3600) + (min * 60));

            int h = (int)hours;
            int m = (int)min;
            int s = (int)sec;

            string strHour = h.ToString();
            string strMin = m.ToString();
            string strSec = s.ToString();

            if (hours < 10)
            {
                strHour = "0" + h;
            }

            if (min < 10)
            {
                strMin = "0" + m;
            }

            if (sec < 10)
            {
                strSec = "0" + s;
            }

            string strTime = strHour + ":" + strMin + ":" + strSec;

            timeValue.text = strTime.ToUpper();
            timeValue.Commit();
        }

        /// <summary>
        /// Replays the sign animation with whatever GetAdvanceButton returns now; the guard covers
        /// calls made before InitChilds has found the animator.
        /// </summary>
        public void PlayCurrentInputSignAnimation()
        {
            if (infoSignSelectAnimation == null)
            {
                return;
            }

            infoSignSelectAnimation.Play(InputButtonSignController.Instance.GetAdvanceButton());
        }
	}
}
