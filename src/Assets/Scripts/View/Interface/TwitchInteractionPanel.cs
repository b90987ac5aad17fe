/*
 * Drives an on-screen Twitch voting panel with three action slots, each made of a title, a vote
 * percentage and an active background, plus vote, play and disconnected logos, an info line and a
 * shrinking progress bar. Init finds these children by name once and caches them in fixed arrays
 * of three; the public methods then toggle those objects and rewrite their tk2dTextMesh labels,
 * keeping each slot label and its shadow equal. The bar is a HOTween tween of the sprite's
 * ClipRect, started by AnimateProgressBar and stopped by RestoreProgressBar or Destroy. Destroy
 * clears IsInit so a later Init is not skipped; most other methods use the cached objects without
 * checking IsInit.
 */
using UnityEngine;
using System;
using Assets.Scripts.Core.Localization;
using Holoville.HOTween;

namespace Assets.Scripts.View.Interface
{

    public class TwitchInteractionPanel : MonoBehaviour
    {
        #region Declarations
        //==================================================================
        //      DECLARATIONS
        //==================================================================
        public GameObject Clip;
        /// <summary>
        /// Info-line messages; UpdateTwitchInfo passes them through Lang.Transl, so they also serve
        /// as translation keys.
        /// </summary>
        public static String TWITCH_INFO_VOTE = "NEW EVENT, VOTE NOW!";
        public static String TWITCH_INFO_ACTIVATED = "EVENT ACTIVATED";
        public static String TWITCH_INFO_DISCONECTED = "DISCONECTED";
        public static String TWITCH_INFO_DISABLED = "DISABLED ON THIS LEVEL";
        

        private GameObject TwitchVoteLogo;
        private GameObject TwitchPlayLogo;

        private GameObject TwitchDisconectLogo;
        private GameObject TwitchInfoGO;
        private tk2dTextMesh TwitchInfo;
        /// <summary>
        /// Every per-slot array has exactly three entries, indexed 0 to 2; Destroy nulls the
        /// text-mesh entries but keeps the arrays.
        /// </summary>
        private GameObject[] TwitchActionTitleGO;
        private tk2dTextMesh[] TwitchActionTitle;
        private tk2dTextMesh[] TwitchActionTitleShadow;
        
        private GameObject[] TwitchActionProgressGO;
        private tk2dTextMesh[] TwitchActionProgressTitle;
        private tk2dTextMesh[] TwitchActionProgressTitleShadow;
        private GameObject[] TwitchActiveBg;

        private tk2dClippedSprite ProgressBg;
        
        /// <summary>
        /// Slot shown by ChangeTwitchAction, cycling 0, 1, 2 and back to 0.
        /// </summary>
        private int displayedAction;
        /// <summary>
        /// IsInit makes Init do its lookups only once until Destroy clears it; IsEnable lets Update
        /// return at once before Init and after Destroy.
        /// </summary>
        private bool IsInit = false;
        private bool IsEnable = false;
        private Int64 lastFrameCount = 0;//record last frame rendered
        private float delta;//amount of unit per frame
        private float progressPosition;//for animation
        private Int32 progressTime;//in frames

        private bool changeTwitchAction = false;

        /// <summary>
        /// Kept so RestoreProgressBar and Destroy can kill a running bar tween.
        /// </summary>
        private Tweener ProgressBarTweener;

        #endregion

        #region InitAndDestroy

        public void Init()
        {
            // Repeated calls return here, so the lookups and initial logo states are not redone.
            if (IsInit)
            {
                return;
            }
            Clip = this.gameObject;

            TwitchVoteLogo = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "TwitchVoteLogo");
            TwitchPlayLogo = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "TwitchPlayLogo");
            TwitchDisconectLogo = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "TwitchDisconectLogo");                
            // The panel starts in the vote state, with only the vote logo on.
            TwitchVoteLogo.SetActive(true);
            TwitchPlayLogo.SetActive(false);
            TwitchDisconectLogo.SetActive(false);
            ProgressBg = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "ProgressBg").GetComponent<tk2dClippedSprite>();
            TwitchInfoGO = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "TwitchInfo");
            TwitchInfo = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(TwitchInfoGO, "Label").GetComponent<tk2dTextMesh>();
            

            TwitchActionTitleGO = new GameObject[3];
            TwitchActionTitle = new tk2dTextMesh[3];
            TwitchActionTitleShadow = new tk2dTextMesh[3];

            TwitchActionProgressGO = new GameObject[3];
            TwitchActionProgressTitle = new tk2dTextMesh[3];
            TwitchActionProgressTitleShadow = new tk2dTextMesh[3];

            TwitchActiveBg = new GameObject[3];

            

            // Each slot's title starts visible and its active background hidden; the progress
            // objects keep the state the prefab gave them.
            for (var i=0;i<3;i++)
            {
                TwitchActionTitleGO[i] = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "TwitchActionTitle" + i);
                TwitchActionTitleGO[i].SetActive(true);
                TwitchActionTitle[i] = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(TwitchActionTitleGO[i], "Label").GetComponent<tk2dTextMesh>();
                TwitchActionTitleShadow[i] = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(TwitchActionTitleGO[i], "LabelShadow").GetComponent<tk2dTextMesh>();
                

                TwitchActionProgressGO[i] = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "TwitchActionProgress" + i);
                TwitchActionProgressTitle[i] = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(TwitchActionProgressGO[i], "Label").GetComponent<tk2dTextMesh>();
                TwitchActionProgressTitleShadow[i] = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(TwitchActionProgressGO[i], "LabelShadow").GetComponent<tk2dTextMesh>();
                TwitchActiveBg[i] = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(this.gameObject, "BgActive" + i);
                TwitchActiveBg[i].SetActive(false);
            }

            IsEnable = true; IsInit = true;
        }

        public void SetActionTitle(Int32 index, String text, String altCommand)
        {
            // After Destroy this entry is null and the call does nothing; before Init the array
            // does not exist, so Init must come first.
            if (TwitchActionTitle[index]!=null)
            {
                TwitchActionTitleGO[index].SetActive(true);
                // The label becomes the translated, upper-cased text, a space, then altCommand
                // untranslated; the shadow gets the same string.
                TwitchActionTitle[index].text = Lang.Transl(text).ToUpper() + " " + altCommand;
                TwitchActionTitle[index].Commit();
                TwitchActionTitleShadow[index].text = Lang.Transl(text).ToUpper() + " " + altCommand;
                TwitchActionTitleShadow[index].Commit();
            }
        }

        public void UpdateProgress(Int32 index, Int32 value, Int32 totalVotes)
        {
            // Percent stays 0 when totalVotes is 0, so no division happens; otherwise it is
            // truncated, e.g. 2 of 3 votes gives 66.67 and shows 66%, and three slots of 1 vote
            // each show 33% apiece.
            Single percent=0;
            if (totalVotes > 0)
            {
                percent = value * 100f / totalVotes;
            }
            if (TwitchActionProgressTitle[index]!=null)
            {
                TwitchActionProgressGO[index].SetActive(true);
                TwitchActionProgressTitle[index].text = ((Int32)percent) + "%";
                TwitchActionProgressTitle[index].Commit();
                TwitchActionProgressTitleShadow[index].text = ((Int32)percent) + "%";
                TwitchActionProgressTitleShadow[index].Commit();
            }
        }



        private void Update()
        {
            
            if (!IsEnable) return;    
            
        }

        public void AnimateProgressBar(Int32 frames)
        {
            Debug.Log("AnimateProgressBar frames"+frames);
            progressPosition = 1.0f;//initial position
            // With 120 frames, delta is 1/120 per frame and the tween below lasts 2 seconds, since
            // frames are counted at 60 per second.
            delta = progressPosition / frames;
            changeTwitchAction = true;
            Single sec = frames / 60f;//how many seconds this should last            
            // The clip rect is reset to full width first, then tweened linearly to zero width with
            // an absolute end value, so the bar empties over the given time.
            ProgressBg.ClipRect = new Rect(0, 0, 1, 1);
            ProgressBarTweener = Holoville.HOTween.HOTween.To(ProgressBg, sec, new TweenParms().Prop("ClipRect", new Rect(0, 0, 0, 1),false).Ease(EaseType.Linear));
        }

        public void RestoreProgressBar()
        {
            // Killing the tween first stops it from overwriting the full-width rect set just
            // after.
            if (ProgressBarTweener != null) { ProgressBarTweener.Kill(); ProgressBarTweener = null; }
            ProgressBg.ClipRect = new Rect(0, 0, 1, 1);
            progressTime = 0;
            delta = 0;
            progressPosition = 1.0f;
        }


        private void ChangeTwitchAction()
        {
            // Wraps after slot 2, e.g. 2 becomes 3 and is set back to 0; then only that slot's
            // title and active background stay on.
            displayedAction++;
            if (displayedAction > 2) displayedAction = 0;
            for (int k=0;k<3;k++)
            {
                if (k == displayedAction) TwitchActionTitleGO[k].SetActive(true); else TwitchActionTitleGO[k].SetActive(false); //only active the displayed twitch action name
                if (k == displayedAction) TwitchActiveBg[k].SetActive(true); else TwitchActiveBg[k].SetActive(false); //only active the displayed twitch action BG
            }
            
        }

        public void ChangeTwitchActionTo(Int32 index)
        {
            Debug.Log("ChangeTwitchActionTo="+index);
            
            // Only the background at index is switched on; the others keep their state, and an
            // index outside 0 to 2 changes nothing. DisableActiveBg turns all three off.
            for (int k = 0; k < 3; k++)
            {
                if (k == index) TwitchActiveBg[k].SetActive(true);
                
            }
        }

        public void Destroy()
        {
            // A panel that was never set up, or is already torn down, is left alone.
            if (!IsInit) { return; }

            // The tween is killed before the objects go, so it no longer drives ProgressBg.
            if (ProgressBarTweener != null) { ProgressBarTweener.Kill(); ProgressBarTweener = null; }
            Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(this.gameObject);
            Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(TwitchDisconectLogo);
            Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(TwitchVoteLogo);
            Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(TwitchPlayLogo);

            Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(TwitchInfoGO);
            for (int i = 0; i < 3; i++)
            {
                Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(TwitchActionTitleGO[i]);
                Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(TwitchActionProgressGO[i]);
                Assets.Scripts.Core.GameObjectManager.GOManager.Destroy(TwitchActiveBg[i]);

                // Nulling the label entries makes later SetActionTitle and UpdateProgress calls
                // skip these slots.
                TwitchActionTitle[i] = null;
                TwitchActionTitleShadow[i] = null;

                TwitchActionProgressTitle[i] = null;                
                TwitchActionProgressTitleShadow[i] = null;

                
            }
        
            TwitchInfo = null;
            
            ProgressBg = null;
            // Clearing both flags makes Update return early and lets Init do its lookups again.
            IsInit = false;
            IsEnable = false;
        }

        public void UpdateTwitchInfo(String message)
        {
            // There is no IsInit check here, so TwitchInfo must already have been found by Init.
            TwitchInfo.text = Lang.Transl(message).ToUpper();
            TwitchInfo.Commit();
        }

        public void ShowTwitchDisconected()
        {
            // Each of the three logo methods leaves exactly one logo active.
            TwitchPlayLogo.SetActive(false);
            TwitchVoteLogo.SetActive(false);
            TwitchDisconectLogo.SetActive(true);
        }
        public void ShowPlayActionLogo()
        {
            TwitchVoteLogo.SetActive(false);
            TwitchDisconectLogo.SetActive(false);
            TwitchPlayLogo.SetActive(true);
            
        }
        public void ShowVoteActionLogo()
        {            
            TwitchDisconectLogo.SetActive(false);
            TwitchPlayLogo.SetActive(false);
            TwitchVoteLogo.SetActive(true);
        }

        public void DisableActiveBg()
        {
            for (int k = 0; k < 3; k++)
            {
              
                TwitchActiveBg[k].SetActive(false);

            }
        }

      
        //Disconected
        public void SetDisconectedState()
        {
            // Unlike SetDisabledState, this has no IsInit check and leaves the three slots as they
            // are.
            ShowTwitchDisconected();
            UpdateTwitchInfo(TWITCH_INFO_DISCONECTED);
        }

        //Disabled
        public void SetDisabledState()
        {
            // Before Init there is nothing to hide, so it returns; otherwise it shows the
            // disconnected logo with the disabled-level message and hides every slot's title,
            // progress and background.
            if (!IsInit) return;
            ShowTwitchDisconected();
            UpdateTwitchInfo(TWITCH_INFO_DISABLED);
            for (int k = 0; k < 3; k++)
            {
                TwitchActionTitleGO[k].SetActive(false);                
                TwitchActionProgressGO[k].SetActive(false);
                TwitchActiveBg[k].SetActive(false);
                
            }
        }

        #endregion
        
    }
}
