// What an EventTrigger's persistent entries were in a scene or prefab file: calls on the object's own components
// per event. Runtime listeners are not copied by Instantiate, so each copy wires its own EventTrigger when it wakes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneEventTrigger : MonoBehaviour
{
	public List<KeyValuePair<EventTriggerType, Action<GameObject>>> calls = new List<KeyValuePair<EventTriggerType, Action<GameObject>>>();

	public SceneEventTrigger On(EventTriggerType id, Action<GameObject> call)
	{
		calls.Add(new KeyValuePair<EventTriggerType, Action<GameObject>>(id, call));
		return this;
	}

	void Awake()
	{
		var trigger = GetComponent<EventTrigger>() ?? gameObject.AddComponent<EventTrigger>();
		foreach (var call in calls)
		{
			var entry = new EventTrigger.Entry { eventID = call.Key };
			var act = call.Value;
			entry.callback.AddListener(_ => act(gameObject));
			trigger.triggers.Add(entry);
		}
	}
}
