// Stand-in for NodeCanvas.DialogueTrees.SubtitlesRequestInfo and MultipleChoiceRequestInfo: what a dialogue asks its UI to show, and the call that lets it go on.
using System;
using System.Collections.Generic;

namespace NodeCanvas.DialogueTrees
{
	public class SubtitlesRequestInfo
	{
		public readonly IDialogueActor actor;
		public readonly IStatement statement;
		readonly Action m_Continue;
		bool m_Done;

		public SubtitlesRequestInfo(IDialogueActor actor, IStatement statement, Action callback)
		{
			this.actor = actor;
			this.statement = statement;
			m_Continue = callback;
		}

		public bool isContinued { get { return m_Done; } }

		// The line was shown: the dialogue goes on (once).
		public void Continue()
		{
			if (m_Done)
				return;
			m_Done = true;
			if (m_Continue != null)
				m_Continue();
		}
	}

	public class MultipleChoiceRequestInfo
	{
		// Each option's statement and the index SelectOption takes for it.
		public readonly Dictionary<IStatement, int> options;
		// Seconds the player has to choose; 0 or less for no limit.
		public readonly float availableTime;
		public readonly bool showLastStatement;
		readonly Action<int> m_Select;
		bool m_Done;

		public MultipleChoiceRequestInfo(Dictionary<IStatement, int> options, float availableTime, bool showLastStatement, Action<int> callback)
		{
			this.options = options;
			this.availableTime = availableTime;
			this.showLastStatement = showLastStatement;
			m_Select = callback;
		}

		public bool isAnswered { get { return m_Done; } }

		// The option with that index was chosen: the dialogue goes on down its branch (once).
		public void SelectOption(int index)
		{
			if (m_Done)
				return;
			m_Done = true;
			if (m_Select != null)
				m_Select(index);
		}
	}
}
