/*
 * A prototype action that runs the agent's child HackCharActions through an extraction from the
 * given enemy resource: it starts the extraction, feeds it a progress value each frame, and ends
 * it and the action once extractTime has passed.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Prototype")]
public class EnemyResourceExtract : ActionTask {

	public BBParameter<GameObject> enemyResource = null;

	private HackCharActions hackCharActions;
	public BBParameter<float> extractTime = 0.2f;
	public BBParameter<float> recoveryTime = 0.3f;

	private int state = 0;

	protected override void OnExecute()
	{
		hackCharActions = agent.GetComponentInChildren<HackCharActions>();

		hackCharActions.EnemyResourceExtractStart(enemyResource.value);
	}

	protected override void OnUpdate()
	{
		if(elapsedTime <= extractTime.value) {
			// Progress runs from 0 to 1; with extractTime 0.2 and 0.1 seconds elapsed, t is 0.5.
			float t = elapsedTime / extractTime.value;
			hackCharActions.EnemyResourceExtractUpdate(t);
		} else {
			hackCharActions.EnemyResourceExtractEnd();
			EndAction(true);
		}
	}
}
