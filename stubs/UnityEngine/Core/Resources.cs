// Stand-in for UnityEngine.Resources: the host's registered assets, then Resources/<path>.json (ScriptableObjects) and placeholder assets for other files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		// Registered by the host (prefabs it builds), by path.
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		// Loaded from files, by path and requested kind, so the same path gives the same instance.
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<Object, string> s_Paths = new Dictionary<Object, string>(ReferenceEqualityComparer.Instance);

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static string Normalize(string path)
		{
			return (path ?? "").Replace('\\', '/').Trim('/');
		}

		internal static void Register(string path, Object obj)
		{
			path = Normalize(path);
			s_Registered[path] = obj;
			s_Paths[obj] = path;
		}

		// The Resources path an asset was registered or loaded from, or null.
		internal static string PathOf(Object obj)
		{
			string p;
			return s_Paths.TryGetValue(obj, out p) ? p : null;
		}

		internal static void Clear()
		{
			s_Registered.Clear();
			s_Loaded.Clear();
			s_Paths.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance ?? typeof(Object);
			path = Normalize(path);
			Object reg;
			if (s_Registered.TryGetValue(path, out reg) && reg)
			{
				var fit = Fit(reg, type);
				if (fit != null)
					return fit;
			}
			return LoadFile(path, type);
		}

		// The registered object itself, or the component of that type on a registered GameObject.
		static Object Fit(Object obj, Type type)
		{
			if (type.IsInstanceOfType(obj))
				return obj;
			var go = obj as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		static Object LoadFile(string path, Type type)
		{
			string cached;
			Object obj;
			bool wantsData = type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type);
			if (wantsData && s_Loaded.TryGetValue(path + "|data", out obj))
				return type.IsInstanceOfType(obj) ? obj : null;
			if (s_Loaded.TryGetValue(path + "|" + type.FullName, out obj))
				return obj;

			var full = Path.Combine(Root, path);
			var dir = Path.GetDirectoryName(full);
			var fileName = Path.GetFileName(full);
			if (fileName.Length == 0 || !Directory.Exists(dir))
				return null;
			var files = Directory.GetFiles(dir, fileName + ".*").Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
				&& Path.GetFileNameWithoutExtension(f) == fileName).OrderBy(f => f, StringComparer.Ordinal).ToList();
			if (files.Count == 0)
				return null;

			var json = files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
			if (json != null && wantsData)
				return LoadScriptableObject(path, json, type);

			// A blank placeholder named after its file (sprite, texture, audio clip, material...).
			if (files.All(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase)))
				return null;
			if (type.IsAbstract || type == typeof(Object) || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)
				|| typeof(ScriptableObject).IsAssignableFrom(type))
				return null;
			try
			{
				obj = (Object)Activator.CreateInstance(type, true);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Resources: cannot make a " + type.Name + " for '" + path + "': " + e.Message);
				return null;
			}
			obj.name = fileName;
			cached = path + "|" + type.FullName;
			s_Loaded[cached] = obj;
			s_Paths[obj] = path;
			return obj;
		}

		static Object LoadScriptableObject(string path, string file, Type type)
		{
			JObject data;
			try
			{
				data = JObject.Parse(File.ReadAllText(file));
			}
			catch (Exception e)
			{
				Debug.LogError("Resources: bad JSON in " + file + ": " + e.Message);
				return null;
			}
			Type concrete = null;
			var script = data["m_Script"];
			if (script != null && script.Type == JTokenType.String)
				concrete = TypeFinder.Find((string)script);
			if (concrete == null)
				concrete = type;
			if (concrete == null || concrete.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(concrete))
			{
				Debug.LogWarning("Resources: '" + path + "' names no concrete ScriptableObject class (m_Script)");
				return null;
			}
			var so = ScriptableObject.CreateBare(concrete);
			so.m_Name = Path.GetFileNameWithoutExtension(file);
			// Registered before it is filled, so assets that refer back to it get this same instance.
			s_Loaded[path + "|data"] = so;
			s_Paths[so] = path;
			data.Remove("m_Script");
			data.Remove("m_Name");
			try
			{
				UnityJson.Populate(data, so, true);
			}
			catch (Exception e)
			{
				Debug.LogError("Resources: cannot read " + file + " into " + concrete.Name + ": " + e.Message);
			}
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return type.IsInstanceOfType(so) ? so : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

		// Every asset of that type in the folder and its subfolders (or the asset at that path), ordered by name.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance ?? typeof(Object);
			path = Normalize(path);
			var found = new List<KeyValuePair<string, Object>>();
			var seen = new HashSet<Object>(ReferenceEqualityComparer.Instance);

			foreach (var kv in s_Registered.ToArray())
			{
				if (!(kv.Key == path || path.Length == 0 || kv.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)))
					continue;
				var obj = kv.Value ? Fit(kv.Value, type) : null;
				if (obj != null && seen.Add(obj))
					found.Add(new KeyValuePair<string, Object>(kv.Key, obj));
			}

			var full = Path.Combine(Root, path);
			var assetPaths = new List<string>();
			if (Directory.Exists(full))
				foreach (var f in Directory.GetFiles(full, "*", SearchOption.AllDirectories))
					assetPaths.Add(f);
			var parent = Path.GetDirectoryName(full);
			var fileName = Path.GetFileName(full);
			if (fileName.Length > 0 && Directory.Exists(parent))
				foreach (var f in Directory.GetFiles(parent, fileName + ".*"))
					if (Path.GetFileNameWithoutExtension(f) == fileName)
						assetPaths.Add(f);
			var root = Path.GetFullPath(Root);
			foreach (var f in assetPaths)
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				var rel = Path.GetRelativePath(root, Path.GetFullPath(f)).Replace('\\', '/');
				var dot = rel.LastIndexOf('.');
				var slash = rel.LastIndexOf('/');
				if (dot > slash)
					rel = rel.Substring(0, dot);
				var obj = Load(rel, type);
				if (obj != null && seen.Add(obj))
					found.Add(new KeyValuePair<string, Object>(rel, obj));
			}
			return found.OrderBy(kv => kv.Value.name, StringComparer.Ordinal).ThenBy(kv => kv.Key, StringComparer.Ordinal)
				.Select(kv => kv.Value).ToArray();
		}

	}

	// Finds a class by name or full name across the loaded assemblies.
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

		internal static Type Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Type t;
			lock (s_Cache)
				if (s_Cache.TryGetValue(name, out t))
					return t;
			t = null;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name);
				if (t != null)
					break;
			}
			if (t != null)
				lock (s_Cache)
					s_Cache[name] = t;
			return t;
		}

		internal static void Clear() { lock (s_Cache) s_Cache.Clear(); }
	}
}
