// Scene "Prototype_chai": the art-direction testers and the hack and prototype scripts.
using UnityEngine;

public static class DevArtScene
{
	public static void Build()
	{
	}
}
