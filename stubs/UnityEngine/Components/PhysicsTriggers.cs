// Stand-in for the trigger part of Unity's physics step: each fixed step, pairs of overlapping collider bounds where one is a trigger and one side has a Rigidbody or is a CharacterController get OnTriggerEnter, OnTriggerStay and OnTriggerExit(Collider other) on both objects.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class PhysicsTriggers
	{
		static bool s_Hooked;
		static HashSet<PhysicsPair> s_Touching = new HashSet<PhysicsPair>();

		/// <summary>Subscribes the bodies' move, then the trigger pass, to the engine's fixed step, once.</summary>
		internal static void Hook()
		{
			if (s_Hooked)
				return;
			s_Hooked = true;
			UnityStandIn.Engine.FixedStep += Rigidbody.Simulate;
			UnityStandIn.Engine.FixedStep += Step;
		}

		static void Step()
		{
			var live = Physics.LiveColliders();
			if (live.Count == 0 && s_Touching.Count == 0)
				return;

			// Who counts as a body, and each collider's box, once per step.
			var hasBody = new Dictionary<Collider, bool>(live.Count);
			var box = new Dictionary<Collider, Bounds>(live.Count);
			var bodyOf = new Dictionary<Collider, Rigidbody>(live.Count);
			var bodies = new List<Collider>();
			var triggers = new List<Collider>();
			foreach (var c in live)
			{
				var rb = c.attachedRigidbody;
				bool body = rb != null || c is CharacterController;
				hasBody[c] = body;
				bodyOf[c] = rb;
				box[c] = c.bounds;
				if (body) bodies.Add(c);
				if (c.isTrigger) triggers.Add(c);
			}

			var now = new HashSet<PhysicsPair>();
			foreach (var t in triggers)
			{
				// A trigger with a body meets every collider; one without meets only bodies.
				var others = hasBody[t] ? live : bodies;
				foreach (var o in others)
				{
					if (ReferenceEquals(o, t) || o.gameObject == t.gameObject)
						continue;
					var rbT = bodyOf[t];
					if (rbT != null && ReferenceEquals(rbT, bodyOf[o]))
						continue;
					if (!PhysicsMath.BoxesOverlap(box[t], box[o]))
						continue;
					if (Physics.IsIgnored(t, o))
						continue;
					now.Add(new PhysicsPair(t, o));
				}
			}

			var before = s_Touching;
			s_Touching = now;

			foreach (var pair in now)
				Send(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");

			foreach (var pair in before)
			{
				if (now.Contains(pair))
					continue;
				// As in Unity, a pair that ended because a collider was destroyed, disabled or
				// deactivated gets no message.
				if (!pair.a.IsLive || !pair.b.IsLive)
					continue;
				Send(pair, "OnTriggerExit");
			}
		}

		static void Send(PhysicsPair pair, string message)
		{
			SendTo(pair.a, pair.b, message);
			if (pair.a != null && pair.b != null)
				SendTo(pair.b, pair.a, message);
		}

		// To the collider's object, and to its Rigidbody's object when that is another one.
		static void SendTo(Collider self, Collider other, string message)
		{
			if (self == null || other == null)
				return;
			var go = self.gameObject;
			go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != go && self != null)
				rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
