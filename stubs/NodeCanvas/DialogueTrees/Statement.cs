// Stand-in for NodeCanvas.DialogueTrees.IStatement and Statement: one line of dialogue, with the quest whose reward and objective the line names.
using UnityEngine;

namespace NodeCanvas.DialogueTrees
{
	public interface IStatement
	{
		string text { get; }
		AudioClip audio { get; }
		// The game's QuestStats asset (a type of the game, not of this library), or null.
		dynamic questRewardStats { get; }
	}

	public class Statement : IStatement
	{
		public string text { get; set; }
		public AudioClip audio { get; set; }
		public dynamic questRewardStats { get; set; }

		public Statement() { }

		public Statement(string text) { this.text = text; }

		public Statement(string text, AudioClip audio) { this.text = text; this.audio = audio; }
	}
}
