/*
 * Runs a repeating chat vote that lets Twitch viewers pick one of three game events. Init
 * registers per-frame callbacks with FrameCreator. StartNewRound draws three distinct unused
 * actions from the trigger listeners and labels them #1 to #3, and AddCommand counts chat votes
 * while the state is newRound. CheckRoundController ends voting after ROUND_TIME frames, and
 * CheckResults fires the winner's trigger; NewRoundController then waits PAUSE_TIME frames and
 * starts the next round. The state field gates both voting and restarts, and the connection checks
 * stop rounds while the IRC socket is down and restart them once it reports connected again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;
using Assets.Scripts.View.Interface;
using UnityEngine;
using Holoville.HOTween;
using Assets.Scripts.Core;


namespace Assets.Scripts.Controllers.Game.Twitch
{
	public class TwitchInteractionController : MonoBehaviour
	{
		public TwitchInteractionPanel twitchInteractionPanel;
		private int totalVotes;
		
		private List<TwitchAction> activeList = new List<TwitchAction>();
		public List<TwitchAction> templateList = new List<TwitchAction>();
		private List<TwitchAction> usedList = new List<TwitchAction>();
		private List<TimerCustom> timerList = new List<TimerCustom>();

		/// <summary>
		/// Both durations are frame counts compared against Time.frameCount; Init replaces these
		/// defaults with the option values times 60.
		/// </summary>
		private int ROUND_TIME = 60 * 60 * 3;
		private int PAUSE_TIME = 60 * 60 * 3;

		private bool IsInit;

		private static TwitchInteractionController instance = new TwitchInteractionController();
		public static TwitchInteractionController Instance { get { return instance; }  }

		public TwitchInteractionStateE currentState;

		private TaskExecutor taskManager = new TaskExecutor();

		private int newRoundTime;
		private int newActionTime;

		public void Init()
		{
			Debug.Log("TwitchInteractionPanel Init" + IsInit);
			// The panel is looked up even when Twitch is off, so the else branch can hide it.
			this.twitchInteractionPanel = GOManager.GetChildByName(GameController.Instance.GuiContainer, "TwitchInteractionPanel").GetComponent<TwitchInteractionPanel>();
			if(GameOptionsController.Instance.IsTwitchEnable()){
				twitchInteractionPanel.Init();
				twitchInteractionPanel.Clip.SetActive(true);
				IsInit = true;
				currentState = TwitchInteractionStateE.no;
				// Set before StartNewRound because that call sizes the progress bar from
				// ROUND_TIME; PAUSE_TIME is only read once a round ends, so it can be set
				// afterwards.
				ROUND_TIME = GameOptionsController.Instance.GetTwitchVoteDurationInt() * 60;
				StartNewRound();

				if(GameOptionsController.Instance.IsTwitchChatEnable()){
					GameController.Instance.twitchIRC.SendMessage("NEW EVENT, VOTE NOW!");
					GameController.Instance.twitchIRC.SendMessage("Place your votes in the chat! Use #1, #2, or #3 to vote");
				}
				PAUSE_TIME = GameOptionsController.Instance.GetTwitchPauseDurationInt() * 60;
				// These two run every frame until Destruct or Disable removes them.
				FrameCreator.AddNormal(CheckReconection);
				FrameCreator.AddNormal(CheckConnectionFrame);
			}else{
				twitchInteractionPanel.gameObject.SetActive(false);
			}
		}

		public void StartNewRound(){
			Debug.Log("StartNewRound " + IsInit);
			// Without a socket both round callbacks are dropped; CheckReconection restarts the
			// cycle once the socket reports connected again.
			if(!CheckConnection()){
				FrameCreator.RemoveNormal(NewRoundController);
				FrameCreator.RemoveNormal(CheckRoundController);
				return;
			}

			// Blocks a second round while one is voting or its result is playing;
			// NewRoundController sets the state to no before calling, so its restart gets past
			// this check.
			if(currentState.Equals(TwitchInteractionStateE.newRound) || currentState.Equals(TwitchInteractionStateE.playResults)){
				return;
			}

			this.activeList.Clear();
			// A fresh executor replaces the cleaned one for each round.
			this.taskManager.Clean();
			this.taskManager = null;
			this.taskManager = new TaskExecutor();
			this.InitTwitchActions();
			currentState = TwitchInteractionStateE.newRound;
			this.twitchInteractionPanel.ShowVoteActionLogo();
			this.twitchInteractionPanel.UpdateTwitchInfo(TwitchInteractionPanel.TWITCH_INFO_VOTE);
			this.totalVotes = 0;
			// Three options are needed, and InitTwitchActions has already reset the used history
			// once, so too few here means too few listeners overall and the feature shuts itself
			// down.
			if(templateList.Count < 3){
				this.Destruct();
				return;
			}
			newRoundTime = Time.frameCount;
			FrameCreator.RemoveNormal(NewRoundController);
			FrameCreator.AddNormal(CheckRoundController);

			this.twitchInteractionPanel.DisableActiveBg();
			this.twitchInteractionPanel.RestoreProgressBar();
			this.twitchInteractionPanel.AnimateProgressBar(ROUND_TIME);

			// Each pick is removed from templateList before the next draw, so the three options
			// are distinct; Random.Range with int arguments excludes its max, so the index is
			// always in range.
			TwitchAction a = templateList[UnityEngine.Random.Range(0, this.templateList.Count)];
			a.SetAltCommand("#1");
			activeList.Add(a);
			templateList.Remove(a);
			this.twitchInteractionPanel.SetActionTitle(0, a.GetName(), a.GetAltCommand());
			this.twitchInteractionPanel.UpdateProgress(0, 0, 0);

			TwitchAction b = templateList[UnityEngine.Random.Range(0, this.templateList.Count)];
			b.SetAltCommand("#2");
			activeList.Add(b);
			templateList.Remove(b);
			this.twitchInteractionPanel.SetActionTitle(1, b.GetName(), b.GetAltCommand());
			this.twitchInteractionPanel.UpdateProgress(1, 0, 0);

			TwitchAction c = templateList[UnityEngine.Random.Range(0, this.templateList.Count)];
			c.SetAltCommand("#3");
			activeList.Add(c);
			templateList.Remove(c);
			this.twitchInteractionPanel.SetActionTitle(2, c.GetName(), c.GetAltCommand());
			this.twitchInteractionPanel.UpdateProgress(2, 0, 0);
			Debug.Log("activeList=" + activeList.Count + " " + a.GetName() + " " + b.GetName() + " " + c.GetName());
		}

		private void CheckRoundController(){
			// Example: with ROUND_TIME 1800 and a round started at frame 500, results are checked
			// at frame 2300.
			if(Time.frameCount - newRoundTime >= ROUND_TIME){
				newRoundTime = Time.frameCount;
				newActionTime = Time.frameCount;
				this.CheckResults();
			}
		}

		private void NewRoundController()
		{
			if (Time.frameCount - newActionTime >= PAUSE_TIME)
			{
				newRoundTime = Time.frameCount;
				newActionTime = Time.frameCount;
				currentState = TwitchInteractionStateE.no;
				StartNewRound();
			}
		}

		private void CheckReconection(){
			// connected starts false and only CheckConnection clears it, so the first frame with a
			// live socket also calls StartNewRound, which returns at once if a round is already
			// voting.
			if (CheckTwitchConnect() && !connected)
			{
				Debug.Log("CheckReconection::reconnect");
				connected = true;
				StartNewRound();
			}
		}

		private void PickActiveList(){

		}

		public void FinishRound(){
		}

		public void Update(){
			timerList.ForEach(e => e.ProcessTimer());
		}

		public void CheckResults(){
			Debug.Log("CheckResults");
			FrameCreator.RemoveNormal(CheckRoundController);
			this.currentState = TwitchInteractionStateE.checkResults;
			int max = 0;
			TwitchAction result = null;
			int index = 0;
			// Assumes activeList holds three actions. The strict comparison keeps the lowest index
			// on a tie and leaves result null when nobody voted; with votes 4, 4, 2, option #1
			// wins.
			for(int i = 0; i < 3; i++){
				Debug.Log("CheckResults=" + i + " " + this.activeList[i].GetVoteCount());
        		if(max < this.activeList[i].GetVoteCount()){
        			max = this.activeList[i].GetVoteCount();
        			result = this.activeList[i];
					index = i;
					Debug.Log("winner index = " + index + " count=" + max);
        		}
			}
			if(result != null){
				this.usedList.Add(result);
				TriggerController.TriggerController.Instance.ProcessTriggerListener(result.GetTriggerType(), result.GetTriggerValue(), 1);
				this.currentState = TwitchInteractionStateE.playResults;
				this.twitchInteractionPanel.AnimateProgressBar(PAUSE_TIME);
				Debug.Log("winner index second check = " + index);
				this.twitchInteractionPanel.ChangeTwitchActionTo(index);
				this.twitchInteractionPanel.ShowPlayActionLogo();
				this.twitchInteractionPanel.UpdateTwitchInfo(TwitchInteractionPanel.TWITCH_INFO_ACTIVATED);
				if(GameOptionsController.Instance.IsTwitchChatEnable()){
					GameController.Instance.twitchIRC.SendMessage("EVENT ACTIVATED! " + result.GetName());
				}

			}
			newActionTime = Time.frameCount;
			FrameCreator.AddNormal(NewRoundController);
			// With no winner there is no pause: a new round starts at once, and StartNewRound
			// removes the NewRoundController just added.
			if(result == null){
				StartNewRound();	
			}
		}

		public void InitTwitchActions(){
			Debug.Log("InitTwitchActions");
			PickUpSuitableActions();
			// When fewer than three unused actions remain, the used history and the trigger
			// controller's completed types are cleared and the list is rebuilt.
			if(templateList.Count < 3){
				usedList.Clear();
				TriggerController.TriggerController.Instance.ClearCompletedActionType();
				PickUpSuitableActions();
			}
		}

		private void PickUpSuitableActions(){
			// Ids count up from 1 in listener order, skipping listeners already used.
			int index = 1;
			this.templateList.Clear();
			List<TriggerListener> triggerListeners = TriggerController.TriggerController.Instance.GetTriggerListenerListAvailableForTwitch();
			foreach(TriggerListener tl in triggerListeners){
				if(!IsUsedAction(tl.GetName(), tl.GetTriggerType(), tl.GetTriggerValue())){
					templateList.Add(new TwitchAction(index, tl.GetName(), tl.GetTriggerType(), tl.GetTriggerValue()));
					index++;
				}
			}
		}

		private bool IsUsedAction(string name, string triggerType, string triggerValue){
			foreach (TwitchAction it in usedList){
				// An action counts as used only when its name, trigger type and trigger value all
				// match.
				if(it.GetName().Equals(name) && it.GetTriggerType().Equals(triggerType) && it.GetTriggerValue().Equals(triggerValue)){
					return true;
				}
			}
			return false;
		}

		public void AddCommand(string command){
			// Votes are ignored outside the voting phase, including during the result pause.
			if(currentState != TwitchInteractionStateE.newRound){
				return;
			}
			foreach (TwitchAction it in activeList){
				// A message matches by alt command, such as #2, or by the full action name. Every
				// matching message adds one vote, and each bar is redrawn with its count over
				// totalVotes.
				if(it.GetAltCommand().Equals(command) || it.GetName().Equals(command)){
					this.totalVotes++;
					it.AddVote();
				}
			}
			int i = 0;
			foreach (TwitchAction it in activeList){
				this.twitchInteractionPanel.UpdateProgress(i, it.GetVoteCount(), this.totalVotes);
				i++;
			}
		}

		/// <summary>
		/// Removes all four frame callbacks, so the vote cycle stays stopped until Init runs again.
		/// </summary>
		public void Destruct(){
			this.taskManager.Clean();
			if(twitchInteractionPanel != null){
				twitchInteractionPanel.Destroy();
			}
			twitchInteractionPanel = null;

			FrameCreator.RemoveNormal(CheckReconection);
			FrameCreator.RemoveNormal(CheckConnectionFrame);
			FrameCreator.RemoveNormal(NewRoundController);
			FrameCreator.RemoveNormal(CheckRoundController);
		}

		public bool CheckConnection(){
			bool connect = true;
			if(CheckTwitchConnect() == false){
				if(twitchInteractionPanel != null){
					twitchInteractionPanel.SetDisconectedState();
				}
				connected = false;
				connect = false;
			}else{

			}
			return connect;
		}

		private int lastConnectionCheck = 0;
		private bool connected = false;

		public void CheckConnectionFrame() {
			bool connect = true;
			// Polls every 300 frames and asks the IRC client to Init again when the socket is
			// down.
			if(Time.frameCount - lastConnectionCheck >= 300){
				lastConnectionCheck = Time.frameCount;
				if(!CheckConnection()){
					GameController.Instance.twitchIRC.Init();
				}
			}
		}

		public bool CheckTwitchConnect(){
        	// Any exception while reading the static socket is treated as disconnected.
        	try{
        		if(TwitchIRC.sock != null){
          			return TwitchIRC.sock.Connected;
        		}else{
        			return false;
        		}
        	}catch(Exception e){

        	}
        	return false;
		}

		public void HidePanel(){
			twitchInteractionPanel.gameObject.SetActive(false);
		}

		public void Disable(){
			// Does nothing when Twitch was off at Init. Otherwise it stops all callbacks but keeps
			// the panel, showing its disabled state.
			if(!IsInit){
				return;
			}
			FrameCreator.RemoveNormal(CheckReconection);
			FrameCreator.RemoveNormal(CheckConnectionFrame);
			FrameCreator.RemoveNormal(NewRoundController);
			FrameCreator.RemoveNormal(CheckRoundController);
			if (twitchInteractionPanel != null)
			{
				twitchInteractionPanel.SetDisabledState();
			}
		}

		/// <summary>
		/// no is idle between rounds, newRound has voting open, checkResults is the tally, and
		/// playResults means the winner fired and the pause is running.
		/// </summary>
		public enum TwitchInteractionStateE
		{
			no,
			newRound,
			checkResults,
			playResults
		}
	}


}
