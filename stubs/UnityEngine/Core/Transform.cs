// Stand-in for UnityEngine.Transform: the hierarchy, local and world position/rotation/scale, Find by path.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		protected internal Transform() { }

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				var t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
				throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		// Moves this object under parent (null: to the root of its scene); worldPositionStays keeps its world pose.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			if (!SetParentQuiet(parent, worldPositionStays))
				return;
			bool isActive = go.activeInHierarchy;
			if (!wasActive && isActive)
				EngineLoop.ActivateTree(go);
			else if (wasActive && !isActive)
				EngineLoop.DeactivateTree(go);
		}

		// SetParent without the activation messages.
		internal bool SetParentQuiet(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
				return false;
			for (var p = parent; p != null; p = p.m_Parent)
				if (p == this)
				{
					Debug.LogError("SetParent: cannot parent a transform under itself");
					return false;
				}
			Vector3 pos = default(Vector3), scale = default(Vector3);
			Quaternion rot = default(Quaternion);
			if (worldPositionStays)
			{
				pos = position;
				rot = rotation;
				scale = lossyScale;
			}
			var go = m_GameObject;
			var oldRoot = go.RootGameObject;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (parent != null)
				parent.m_Children.Add(this);
			else
			{
				go.m_Scene = oldRoot.m_Scene;
				go.m_IsAsset = oldRoot.m_IsAsset;
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			return true;
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public void DetachChildren()
		{
			foreach (var c in m_Children.ToArray())
				c.SetParent(null, true);
		}

		public bool IsChildOf(Transform parent)
		{
			for (var t = this; t != null; t = t.m_Parent)
				if (t == parent)
					return true;
			return false;
		}

		/// <summary>
		/// A root transform always reports 0 here, and SetSiblingIndex leaves it where it is, while
		/// Unity orders root objects among the roots of their scene.
		/// </summary>
		public int GetSiblingIndex()
		{
			return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
				return;
			var list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// Finds a child by name, or a descendant by path "a/b/c"; inactive children count.
		public Transform Find(string n)
		{
			if (n == null)
				return null;
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform found = null;
				foreach (var c in t.m_Children)
					if (c.m_GameObject.m_Name == part)
					{
						found = c;
						break;
					}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		// The old name of Find.
		public Transform FindChild(string n) { return Find(n); }

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Multiplies the local scales axis by axis and ignores rotation, unlike Unity, which
			// derives lossyScale from the world matrix. For example, with a parent scaled (2, 1,
			// 1) and a child of scale one turned 90 degrees about z, this gives (2, 1, 1) where
			// Unity gives about (1, 2, 1).
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = FromTo(Vector3.up, value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = FromTo(Vector3.right, value); }
		}

		static Quaternion FromTo(Vector3 from, Vector3 to)
		{
			var axis = Vector3.Cross(from, to);
			float angle = Vector3.Angle(from, to);
			if (axis.sqrMagnitude < 1e-12f)
				return angle > 90f ? Quaternion.AngleAxis(180f, Math.Abs(from.x) > 0.5f ? Vector3.up : Vector3.right) : Quaternion.identity;
			return Quaternion.AngleAxis(angle, axis.normalized);
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var lp = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			var v = Quaternion.Inverse(m_LocalRotation) * (lp - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		// ---- movement ----

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position += translation;
			else
				position += TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				localRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			else
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		// Turns around the world axis through point by angle degrees, moving the position too.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }

		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-12f)
				return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// ---- replacement by a derived transform (RectTransform) ----

		// Puts nt in this transform's place: same object, parent, children, sibling index and local values.
		internal void ReplaceWith(Transform nt)
		{
			var go = m_GameObject;
			nt.m_GameObject = go;
			nt.m_Parent = m_Parent;
			nt.m_Children = m_Children;
			nt.m_LocalPosition = m_LocalPosition;
			nt.m_LocalRotation = m_LocalRotation;
			nt.m_LocalScale = m_LocalScale;
			if (m_Parent != null)
			{
				int i = m_Parent.m_Children.IndexOf(this);
				if (i >= 0)
					m_Parent.m_Children[i] = nt;
			}
			foreach (var c in nt.m_Children)
				c.m_Parent = nt;
			int ci = go.m_Components.IndexOf(this);
			if (ci >= 0)
				go.m_Components[ci] = nt;
			go.m_Transform = nt;
			m_Children = new List<Transform>();
			m_Parent = null;
			m_Destroyed = true;
		}
	}
}
