/*
 * Component that only tags its GameObject with a TriggerType value.
 */
using UnityEngine;

public class TriggerMono : MonoBehaviour
{
	public TriggerType triggerType;
}
