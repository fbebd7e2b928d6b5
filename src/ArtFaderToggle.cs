/*
 * NodeCanvas action that calls FadeIn or FadeOut on an ArtFader found on the agent or on a named
 * child, and succeeds only if that component exists.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;
using ParadoxNotion;

[Category("Prototype")]
public class ArtFaderToggle : ActionTask
{
	public enum ToggleType
	{
		FadeIn,
		FadeOut,
	}

	public ToggleType toggleType = ToggleType.FadeIn;
	public string childName = "";

	private ArtFader artFader = null;

	protected override void OnExecute ()
	{
		Transform thisTransform = agent.transform;
		if (childName != string.Empty)
		{
			// FindAttacher returns the agent itself when no child has the name, so a wrong name
			// quietly targets the agent.
			thisTransform = FindAttacher (childName);
		}

		artFader = thisTransform.GetComponent<ArtFader> ();
		if (artFader != null)
		{
			if (toggleType == ToggleType.FadeIn)
			{
				artFader.FadeIn ();
			}
			else
			{
				artFader.FadeOut ();
			}
			EndAction (true);
		}
		else
		{
			EndAction (false);
		}
	}

	/// <summary>
	/// Searches inactive children too, and if several share the name, the last one found wins.
	/// </summary>
	public Transform FindAttacher (string attacherName)
	{
		Transform thisTransform = agent.transform;
		foreach (Transform possibleTarget in agent.GetComponentsInChildren<Transform> (true))
		{
			if (possibleTarget.name == attacherName)
			{
				thisTransform = possibleTarget;
			}
		}
		return thisTransform;
	}
}
