/*
 * Marker that DynamicObject adds to each rendered child so Shatter can recognise its colliders.
 */
using UnityEngine;

public class DynamicShard : MonoBehaviour
{
	void Start()
    {
	
	}
}
