namespace Assets.Scripts.Controllers.Game.Twitch
{
	/// <summary>
	/// One event the chat can vote for: a trigger listener's name, type and value, the command
	/// that votes for it ("#1".."#3") and its votes this round.
	/// </summary>
	public class TwitchAction
	{
		private int index;
		private string name;
		private string triggerType;
		private string triggerValue;
		private string altCommand = string.Empty;
		private int voteCount;

		public TwitchAction(int index, string name, string triggerType, string triggerValue)
		{
			this.index = index;
			this.name = name;
			this.triggerType = triggerType;
			this.triggerValue = triggerValue;
		}

		public void SetAltCommand(string command)
		{
			this.altCommand = command;
		}

		public string GetAltCommand()
		{
			return this.altCommand;
		}

		public string GetName()
		{
			return this.name;
		}

		public string GetTriggerType()
		{
			return this.triggerType;
		}

		public string GetTriggerValue()
		{
			return this.triggerValue;
		}

		public void AddVote()
		{
			this.voteCount++;
		}

		public int GetVoteCount()
		{
			return this.voteCount;
		}
	}
}
