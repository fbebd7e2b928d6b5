using System;
using UnityEngine;

/// <summary>
/// A colour an ArtFader moves from min (opacity 0) to max (opacity 1); name is the shader
/// property it is set on.
/// </summary>
[Serializable]
public class ColorFade
{
	public string name;
	public Color min = Color.black;
	public Color max = Color.white;
}
