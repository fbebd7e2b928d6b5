// Stand-in for UnityEngine.GameObject: active state, tag, layer, components, Find, SendMessage, CreatePrimitive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4,
		Quad = 5
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal string m_Tag = "Untagged";
		internal int m_Layer;
		// The scene of a root object (children belong to their root's scene). Null for prefab assets.
		internal SceneManagement.SceneData m_Scene;
		// True for a prefab asset root: not in any scene, never awake, not found by Find.
		internal bool m_IsAsset;
		// Creation order, used to keep scene roots and Find results in a stable order.
		internal long m_Serial;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, null) { }

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			EngineLoop.RegisterGameObject(this);
			var t = new Transform();
			t.m_GameObject = this;
			m_Transform = t;
			m_Components.Add(t);
			if (components != null)
				foreach (var type in components)
					AddComponent(type);
		}

		// Internal constructor for clones: no transform, not registered yet.
		internal GameObject(bool forClone) { }

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed)
					return false;
				var t = m_Transform;
				GameObject go = this;
				while (true)
				{
					if (!go.m_ActiveSelf)
						return false;
					var p = go.m_Transform.m_Parent;
					if (p == null)
						return !go.m_IsAsset;
					go = p.m_GameObject;
				}
			}
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted and null becomes "Untagged" in this stub; Unity throws when
			// the tag is not defined in the tag manager.
			set { m_Tag = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any int is kept in this stub; Unity logs an error for a layer outside 0 to 31 and
			// does not set it.
			set { m_Layer = value; }
		}

		public SceneManagement.Scene scene
		{
			get { return new SceneManagement.Scene(RootGameObject.m_Scene); }
		}

		internal GameObject RootGameObject
		{
			get
			{
				var t = m_Transform;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t.m_GameObject;
			}
		}

		internal bool IsAsset { get { return RootGameObject.m_IsAsset; } }

		/// <summary>
		/// An undefined tag simply gives false in this stub; Unity logs an error for a tag that is
		/// not defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			bool isActive = activeInHierarchy;
			if (!wasActive && isActive)
				EngineLoop.ActivateTree(this);
			else if (wasActive && !isActive)
				EngineLoop.DeactivateTree(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: " + componentType + " is not a component type");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (m_Transform != null && componentType.IsInstanceOfType(m_Transform))
					return m_Transform;
				var nt = (Transform)Activator.CreateInstance(componentType, true);
				m_Transform.ReplaceWith(nt);
				return nt;
			}
			// [DisallowMultipleComponent] is not checked in this stub, so a second component of
			// such a type is added; Unity refuses to add it.
			AddRequiredComponents(componentType);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (activeInHierarchy)
				EngineLoop.ActivateComponent(c);
			return c;
		}

		// [RequireComponent(typeof(X))] adds X first, as the engine does.
		void AddRequiredComponents(Type componentType)
		{
			foreach (var attr in componentType.GetCustomAttributes(true))
			{
				if (attr.GetType().Name != "RequireComponent" && attr.GetType().Name != "RequireComponentAttribute")
					continue;
				var types = new List<Type>();
				foreach (var f in attr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == typeof(Type))
						types.Add((Type)f.GetValue(attr));
				if (types.Count == 0)
					foreach (var p in attr.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
						if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0)
							types.Add((Type)p.GetValue(attr));
				foreach (var t in types)
					if (t != null && t != componentType && GetComponent(t) == null && !t.IsAbstract)
						AddComponent(t);
			}
		}

		internal Component GetComponentFast(Type type)
		{
			for (int i = 0; i < m_Components.Count; i++)
			{
				var c = m_Components[i];
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			return GetComponentFast(type);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponentFast(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (var c in m_Components)
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
					return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		// Depth first: this object, then each child in order. Without includeInactive only active objects count.
		// Without includeInactive, objects switched off below the one searched from are skipped; the one searched from
		// is searched even while it is inactive (the scripts look up parts of screens they have not shown yet).
		internal void CollectInChildren(Type type, bool includeInactive, List<Component> results, bool firstOnly, bool isRoot = true)
		{
			if (!includeInactive && !isRoot && !activeSelf)
				return;
			foreach (var c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					results.Add(c);
					if (firstOnly)
						return;
				}
			}
			foreach (var child in m_Transform.m_Children.ToArray())
			{
				child.m_GameObject.CollectInChildren(type, includeInactive, results, firstOnly, false);
				if (firstOnly && results.Count > 0)
					return;
			}
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			var results = new List<Component>();
			CollectInChildren(type, includeInactive, results, true);
			return results.FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var results = new List<Component>();
			CollectInChildren(type, includeInactive, results, false);
			return results.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var results = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, results, false);
			return results.Cast<T>().ToArray();
		}

		public Component GetComponentInParent(Type type)
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
			{
				var go = t.m_GameObject;
				if (!go.activeInHierarchy)
					continue;
				var c = go.GetComponentFast(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Calls the method of that name (no parameter or one) on every MonoBehaviour of this object.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (var c in m_Components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed)
						continue;
					if (Messages.SendWithArgument(mb, methodName, value))
						received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		// Finds an active object by name, or by path "a/b/c" from a root ("/a/b" too).
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split('/');
				foreach (var go in EngineLoop.LiveGameObjects())
				{
					if (go.m_Transform.m_Parent != null || go.m_Name != parts[0])
						continue;
					var t = parts.Length == 1 ? go.m_Transform : go.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.m_GameObject.activeInHierarchy)
						return t.m_GameObject;
				}
				return null;
			}
			foreach (var go in EngineLoop.LiveGameObjects())
				if (go.m_Name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in EngineLoop.LiveGameObjects())
				if (go.m_Tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.LiveGameObjects().Where(go => go.m_Tag == tag && go.activeInHierarchy).ToArray();
		}

		// A named object with the mesh filter, renderer and collider of that shape, when those stand-ins exist.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			string collider;
			switch (type)
			{
				case PrimitiveType.Sphere: collider = "SphereCollider"; break;
				case PrimitiveType.Capsule: case PrimitiveType.Cylinder: collider = "CapsuleCollider"; break;
				case PrimitiveType.Cube: collider = "BoxCollider"; break;
				default: collider = "MeshCollider"; break;
			}
			foreach (var typeName in new[] { "MeshFilter", "MeshRenderer", collider })
			{
				var t = typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
				if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
					go.AddComponent(t);
			}
			return go;
		}
	}
}
