// Stand-in for UnityEngine.ScriptableObject: a data object made with CreateInstance (Awake and OnEnable are sent to it).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = CreateBare(type);
			if (so != null)
			{
				Messages.Send(so, "Awake");
				Messages.Send(so, "OnEnable");
			}
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(string className)
		{
			return CreateInstance(TypeFinder.Find(className));
		}

		// A new instance without the Awake/OnEnable messages (Resources sends them after filling it).
		internal static ScriptableObject CreateBare(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("ScriptableObject.CreateInstance: cannot create " + type);
				return null;
			}
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.m_Name = "";
			return so;
		}
	}
}
