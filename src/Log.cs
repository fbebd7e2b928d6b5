using UnityEngine;

/// <summary>
/// Debug drawing helpers.
/// </summary>
public static class Log
{
	/// <summary>
	/// Creates a primitive of this type and colour at position, size units across, as a marker.
	/// It has no collider, so mouse rays and physics go through it. The caller destroys it.
	/// </summary>
	public static GameObject DrawPrimitive(PrimitiveType type, Vector3 position, Color color, float size)
	{
		GameObject go = GameObject.CreatePrimitive(type);
		go.name = "Log_" + type;
		Collider collider = go.GetComponent<Collider>();
		if (collider != null)
		{
			Object.Destroy(collider);
		}
		go.transform.position = position;
		go.transform.localScale = Vector3.one * size;
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.material.color = color;
		}
		return go;
	}
}
