// Stand-in for the engine's Instantiate: copies a GameObject tree with its components, remapping references inside the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<Type> s_EngineBases = new HashSet<Type>
		{
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject), typeof(object)
		};

		internal static Object Instantiate(Object original, Transform parent, bool hasParent, Vector3? position, Quaternion? rotation, bool worldPositionStays = false)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component)
				srcGo = ((Component)original).gameObject;
			if (srcGo == null)
				return CloneAsset(original);

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, map);
			root.m_Name = srcGo.m_Name + "(Clone)";
			var rt = root.m_Transform;
			var srcT = srcGo.m_Transform;
			if (hasParent && parent != null)
			{
				if (worldPositionStays)
				{
					rt.m_LocalPosition = srcT.position;
					rt.m_LocalRotation = srcT.rotation;
					rt.m_LocalScale = srcT.lossyScale;
					rt.m_Parent = null;
					rt.SetParentQuiet(parent, true);
				}
				else
					rt.SetParentQuiet(parent, false);
			}
			else if (srcT.m_Parent != null)
			{
				rt.m_LocalPosition = srcT.position;
				rt.m_LocalRotation = srcT.rotation;
			}
			if (position.HasValue)
				rt.position = position.Value;
			if (rotation.HasValue)
				rt.rotation = rotation.Value;
			if (root.activeInHierarchy)
				EngineLoop.ActivateTree(root);
			return original is GameObject ? (Object)root : (Object)map[original];
		}

		// Clones of every object and component of the tree, fields remapped; the root has no parent yet.
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var objects = new List<GameObject>();
			Collect(src, objects);
			var clones = new List<GameObject>();
			foreach (var g in objects)
			{
				var ng = new GameObject(true);
				ng.m_Name = g.m_Name;
				ng.m_ActiveSelf = g.m_ActiveSelf;
				ng.m_Tag = g.m_Tag;
				ng.m_Layer = g.m_Layer;
				EngineLoop.RegisterGameObject(ng);
				map[g] = ng;
				clones.Add(ng);
			}
			var components = new List<Component>();
			for (int i = 0; i < objects.Count; i++)
			{
				var g = objects[i];
				var ng = clones[i];
				foreach (var c in g.m_Components)
				{
					if (c.m_Destroyed)
						continue;
					var nc = (Component)c.ShallowCopy();
					nc.m_GameObject = ng;
					var mb = nc as MonoBehaviour;
					if (mb != null)
					{
						mb.m_Awoken = false;
						mb.m_Started = false;
						mb.m_OnEnableCalled = false;
						mb.m_AwakeQueued = false;
						mb.m_Coroutines = null;
						mb.m_Invokes = null;
					}
					ng.m_Components.Add(nc);
					if (c == g.m_Transform)
						ng.m_Transform = (Transform)nc;
					map[c] = nc;
					components.Add(nc);
				}
			}
			for (int i = 0; i < objects.Count; i++)
			{
				var t = objects[i].m_Transform;
				var nt = clones[i].m_Transform;
				nt.m_Children = t.m_Children.Where(ch => map.ContainsKey(ch)).Select(ch => (Transform)map[ch]).ToList();
				nt.m_Parent = i == 0 ? null : (Transform)map[t.m_Parent];
			}
			var visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (var nc in components)
				CopyFields(nc, map, visited);
			return clones[0];
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (var child in go.m_Transform.m_Children)
				if (!child.m_GameObject.m_Destroyed)
					Collect(child.m_GameObject, list);
		}

		// Instantiate of a ScriptableObject, material or other asset: a copy with its own lists.
		static Object CloneAsset(Object original)
		{
			var copy = original.ShallowCopy();
			copy.m_Name = original.m_Name + "(Clone)";
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { { original, copy } };
			CopyFields(copy, map, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			if (copy is ScriptableObject)
			{
				Messages.Send(copy, "Awake");
				Messages.Send(copy, "OnEnable");
			}
			return copy;
		}

		// The fields a component or asset adds to the engine's base classes.
		static void CopyFields(object target, Dictionary<object, object> map, Dictionary<object, object> visited)
		{
			for (var t = target.GetType(); t != null && !s_EngineBases.Contains(t); t = t.BaseType)
				foreach (var f in FieldsOf(t))
				{
					var v = f.GetValue(target);
					// A script's dictionary is not serialized: the copy starts with an empty one, as its initializer gives.
					if (v != null && target is Component && t.Assembly != typeof(Object).Assembly && f.FieldType.IsGenericType
						&& f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
					{
						f.SetValue(target, Activator.CreateInstance(v.GetType()));
						continue;
					}
					var nv = Copy(v, map, visited);
					if (!ReferenceEquals(v, nv))
						f.SetValue(target, nv);
				}
		}

		static FieldInfo[] FieldsOf(Type t)
		{
			FieldInfo[] fields;
			lock (s_Fields)
			{
				if (!s_Fields.TryGetValue(t, out fields))
				{
					fields = t.GetFields(Flags).Where(f => !f.IsLiteral && !ShallowType(f.FieldType)).ToArray();
					s_Fields[t] = fields;
				}
			}
			return fields;
		}

		// Types whose values never hold references to remap.
		static bool ShallowType(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Delegate).IsAssignableFrom(t)
				|| t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color)
				|| t.IsPointer;
		}

		static bool DeepCopiedClass(Type t)
		{
			if (t.IsArray || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t == typeof(string))
				return false;
			if (t.Assembly == typeof(Object).Assembly)
				return true;
			var ns = t.Namespace ?? "";
			if (ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.") || ns.StartsWith("Newtonsoft."))
				return false;
#pragma warning disable SYSLIB0050
			return (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
		}

		static object Copy(object v, Dictionary<object, object> map, Dictionary<object, object> visited)
		{
			if (v == null)
				return null;
			var t = v.GetType();
			if (ShallowType(t))
				return v;
			var o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : v;
			}
			if (t.IsValueType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
					return v;
				var boxed = v;
				bool changed = false;
				for (var bt = t; bt != null && bt != typeof(ValueType); bt = bt.BaseType)
					foreach (var f in FieldsOf(bt))
					{
						var fv = f.GetValue(boxed);
						var nfv = Copy(fv, map, visited);
						if (!ReferenceEquals(fv, nfv))
						{
							f.SetValue(boxed, nfv);
							changed = true;
						}
					}
				return changed ? boxed : v;
			}
			object done;
			// Shared references and cycles among plain objects survive here, because visited
			// returns the copy already made. Unity's serializer, without SerializeReference,
			// writes each reference as its own value, so two fields sharing one object end up with
			// separate copies.
			if (visited.TryGetValue(v, out done))
				return done;
			var array = v as Array;
			if (array != null)
			{
				if (array.Rank != 1)
					return v;
				var na = Array.CreateInstance(t.GetElementType(), array.Length);
				visited[v] = na;
				for (int i = 0; i < array.Length; i++)
					na.SetValue(Copy(array.GetValue(i), map, visited), i);
				return na;
			}
			if (t.IsGenericType)
			{
				var def = t.GetGenericTypeDefinition();
				if (def == typeof(List<>))
				{
					var list = (IList)Activator.CreateInstance(t);
					visited[v] = list;
					foreach (var item in (IList)v)
						list.Add(Copy(item, map, visited));
					return list;
				}
				if (def == typeof(Dictionary<,>))
				{
					var dict = (IDictionary)Activator.CreateInstance(t);
					visited[v] = dict;
					foreach (DictionaryEntry kv in (IDictionary)v)
						dict[Copy(kv.Key, map, visited)] = Copy(kv.Value, map, visited);
					return dict;
				}
				// These containers get a new instance holding the same elements, and nothing
				// inside is remapped. Entries that point at objects of the cloned tree therefore
				// still point at the originals. Unity does not serialize these types, so its clone
				// keeps only what the field initializer gives.
				if (def == typeof(HashSet<>) || def == typeof(Queue<>) || def == typeof(LinkedList<>))
				{
					var copy = Activator.CreateInstance(t, v);
					visited[v] = copy;
					return copy;
				}
			}
			if (DeepCopiedClass(t))
			{
				// MemberwiseClone keeps every field of the nested object, private and
				// non-serialized ones too, before reference fields are remapped. Unity's clone
				// would carry over only the fields it serializes.
				var copy = s_MemberwiseClone.Invoke(v, null);
				visited[v] = copy;
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in FieldsOf(bt))
					{
						var fv = f.GetValue(copy);
						var nfv = Copy(fv, map, visited);
						if (!ReferenceEquals(fv, nfv))
							f.SetValue(copy, nfv);
					}
				return copy;
			}
			return v;
		}
	}
}
