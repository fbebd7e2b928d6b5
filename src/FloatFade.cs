using System;

/// <summary>
/// A float an ArtFader moves from min (opacity 0) to max (opacity 1). name is the shader property
/// for the material faders; the other faders ignore it.
/// </summary>
[Serializable]
public class FloatFade
{
	public string name;
	public float min;
	public float max = 1f;
}
