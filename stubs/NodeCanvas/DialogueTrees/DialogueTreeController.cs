// Stand-in for NodeCanvas.DialogueTrees.DialogueTreeController: starts its dialogue tree (raising DialogueTree.OnDialogueStarted, and OnDialogueFinished when the tree ends) and calls back with the result.
using System;
using NodeCanvas.Framework;

namespace NodeCanvas.DialogueTrees
{
	public class DialogueTreeController : GraphOwner
	{
		// The tree the controller runs. With no nodes, a dialogue starts and finishes at once.
		public DialogueTree graph = new DialogueTree();

		public bool isRunning { get { return graph != null && graph.isRunning; } }

		public void StartDialogue()
		{
			StartDialogue(null);
		}

		// callback: true when the tree ran to its end, false when it was stopped.
		public void StartDialogue(Action<bool> callback)
		{
			if (graph == null)
				graph = new DialogueTree();
			graph.StartGraph(this, callback);
		}

		public void StopDialogue()
		{
			if (graph != null)
				graph.Stop(false);
		}

		public void PauseDialogue()
		{
			if (graph != null)
				graph.Pause();
		}

		void Update()
		{
			if (graph != null)
				graph.Update();
		}

		void OnDisable()
		{
			StopDialogue();
		}
	}
}
