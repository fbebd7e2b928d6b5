// Stand-in for NodeCanvas.DialogueTrees.DialogueTree: its static events, and (the asset not being here) a list of nodes a host or test fills, run as the graph would run them.
using System;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.DialogueTrees
{
	public class DialogueTree
	{
		public static event Action<DialogueTree> OnDialogueStarted;
		public static event Action<DialogueTree> OnDialoguePaused;
		public static event Action<DialogueTree> OnDialogueFinished;
		public static event Action<SubtitlesRequestInfo> OnSubtitlesRequest;
		public static event Action<MultipleChoiceRequestInfo> OnMultipleChoiceRequest;

		// ---- nodes (the stand-in's own: the tree a host or test builds) ----

		public abstract class Node { }

		// An actor says a line: raises OnSubtitlesRequest and goes on when the UI calls Continue.
		// "[name]" in the text is replaced by the blackboard variable of that name, where there is one.
		public class StatementNode : Node
		{
			public IDialogueActor actor;
			public IStatement statement;
		}

		public class Choice
		{
			public IStatement statement;
			// Shown only when this passes (none: always shown).
			public ConditionTask condition;
			public readonly List<Node> nodes = new List<Node>();
		}

		// Raises OnMultipleChoiceRequest with the choices whose condition passes; the chosen one's nodes run next.
		public class MultipleChoiceNode : Node
		{
			public float availableTime;
			public bool showLastStatement;
			public readonly List<Choice> choices = new List<Choice>();
		}

		// Runs an action task (agent: the given one, else the controller) until it ends.
		public class ActionNode : Node
		{
			public ActionTask action;
			public Component agent;
		}

		// Checks a condition task and runs one of two branches.
		public class ConditionNode : Node
		{
			public ConditionTask condition;
			public Component agent;
			public readonly List<Node> onTrue = new List<Node>();
			public readonly List<Node> onFalse = new List<Node>();
		}

		public readonly List<Node> nodes = new List<Node>();

		public DialogueTree Say(IDialogueActor actor, string text)
		{
			return Say(actor, new Statement(text));
		}

		public DialogueTree Say(IDialogueActor actor, IStatement statement)
		{
			nodes.Add(new StatementNode { actor = actor, statement = statement });
			return this;
		}

		public DialogueTree Do(ActionTask action, Component agent = null)
		{
			nodes.Add(new ActionNode { action = action, agent = agent });
			return this;
		}

		public DialogueTree Add(Node node)
		{
			nodes.Add(node);
			return this;
		}

		// ---- running ----

		class Frame
		{
			public List<Node> list;
			public int index;
		}

		readonly Stack<Frame> m_Stack = new Stack<Frame>();
		DialogueTreeController m_Owner;
		ActionNode m_Waiting;
		int m_Run;
		bool m_Running;
		readonly List<Action<bool>> m_Callbacks = new List<Action<bool>>();

		public bool isRunning { get { return m_Running; } }

		public DialogueTreeController agent { get { return m_Owner; } }

		public IBlackboard blackboard { get { return m_Owner == null ? null : m_Owner.blackboard; } }

		internal void StartGraph(DialogueTreeController owner, Action<bool> callback)
		{
			if (callback != null)
				m_Callbacks.Add(callback);
			if (m_Running)
				return;
			m_Owner = owner;
			m_Running = true;
			m_Run++;
			m_Stack.Clear();
			m_Stack.Push(new Frame { list = nodes });
			m_Waiting = null;
			if (OnDialogueStarted != null)
				OnDialogueStarted(this);
			Advance(m_Run);
		}

		internal void Stop(bool success)
		{
			if (!m_Running)
				return;
			if (m_Waiting != null)
				m_Waiting.action.StopAction();
			m_Waiting = null;
			m_Running = false;
			m_Run++;
			m_Stack.Clear();
			if (OnDialogueFinished != null)
				OnDialogueFinished(this);
			var callbacks = m_Callbacks.ToArray();
			m_Callbacks.Clear();
			foreach (var cb in callbacks)
				cb(success);
		}

		internal void Pause()
		{
			if (m_Running && OnDialoguePaused != null)
				OnDialoguePaused(this);
		}

		// One frame of a running action node.
		internal void Update()
		{
			if (!m_Running || m_Waiting == null)
				return;
			int run = m_Run;
			var node = m_Waiting;
			if (!node.action.UpdateAction())
			{
				m_Waiting = null;
				if (run == m_Run)
					Advance(run);
			}
		}

		// Goes through nodes until one waits (a line, a choice, a running action) or the tree ends.
		void Advance(int run)
		{
			while (m_Running && run == m_Run)
			{
				if (m_Stack.Count == 0)
				{
					Stop(true);
					return;
				}
				var frame = m_Stack.Peek();
				if (frame.index >= frame.list.Count)
				{
					m_Stack.Pop();
					continue;
				}
				var node = frame.list[frame.index++];

				if (node is StatementNode)
				{
					var st = (StatementNode)node;
					var handlers = OnSubtitlesRequest;
					if (handlers == null)
						continue;
					handlers(new SubtitlesRequestInfo(st.actor, ReplaceVariables(st.statement), () => Advance(run)));
					return;
				}
				if (node is MultipleChoiceNode)
				{
					var mc = (MultipleChoiceNode)node;
					var options = new Dictionary<IStatement, int>();
					for (int i = 0; i < mc.choices.Count; i++)
					{
						var c = mc.choices[i];
						if (c.condition == null || c.condition.CheckCondition(m_Owner, blackboard))
							options[ReplaceVariables(c.statement)] = i;
					}
					if (options.Count == 0)
						continue;
					var handlers = OnMultipleChoiceRequest;
					Action<int> select = index =>
					{
						if (run != m_Run)
							return;
						if (index >= 0 && index < mc.choices.Count)
							m_Stack.Push(new Frame { list = mc.choices[index].nodes });
						Advance(run);
					};
					if (handlers == null)
					{
						select(options.Values.First());
						return;
					}
					handlers(new MultipleChoiceRequestInfo(options, mc.availableTime, mc.showLastStatement, select));
					return;
				}
				if (node is ActionNode)
				{
					var an = (ActionNode)node;
					if (an.action == null)
						continue;
					if (an.action.ExecuteAction(an.agent != null ? an.agent : m_Owner, blackboard))
					{
						m_Waiting = an;
						return;
					}
					continue;
				}
				if (node is ConditionNode)
				{
					var cn = (ConditionNode)node;
					bool pass = cn.condition == null || cn.condition.CheckCondition(cn.agent != null ? cn.agent : m_Owner, blackboard);
					m_Stack.Push(new Frame { list = pass ? cn.onTrue : cn.onFalse });
					continue;
				}
			}
		}

		IStatement ReplaceVariables(IStatement statement)
		{
			var bb = blackboard;
			if (statement == null || bb == null || string.IsNullOrEmpty(statement.text) || statement.text.IndexOf('[') < 0)
				return statement;
			string text = statement.text;
			foreach (var varName in bb.GetVariableNames())
			{
				var token = "[" + varName + "]";
				if (text.Contains(token))
				{
					var v = bb.GetVariable(varName).objectValue;
					text = text.Replace(token, v == null ? string.Empty : v.ToString());
				}
			}
			if (text == statement.text)
				return statement;
			return new Statement(text, statement.audio) { questRewardStats = statement.questRewardStats };
		}
	}
}
