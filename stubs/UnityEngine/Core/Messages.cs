// Stand-in for the engine's script messages (Awake, Start, Update...): found by reflection on the most-derived declaration, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string), MethodInfo> s_NoArg = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<(Type, string), MethodInfo> s_OneArg = new Dictionary<(Type, string), MethodInfo>();

		// The parameterless instance method of that name, most-derived first; null if none.
		internal static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			MethodInfo mi;
			if (s_NoArg.TryGetValue(key, out mi))
				return mi;
			mi = null;
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0 && !m.IsAbstract)
					{
						mi = m;
						break;
					}
				if (mi != null)
					break;
			}
			s_NoArg[key] = mi;
			return mi;
		}

		static MethodInfo FindOneArg(Type type, string name)
		{
			var key = (type, name);
			MethodInfo mi;
			if (s_OneArg.TryGetValue(key, out mi))
				return mi;
			mi = null;
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 1 && !m.IsAbstract)
					{
						mi = m;
						break;
					}
				if (mi != null)
					break;
			}
			s_OneArg[key] = mi;
			return mi;
		}

		internal static bool Has(object target, string name) { return Find(target.GetType(), name) != null; }

		// Calls the message if the target has it. An exception is printed and the caller goes on.
		// A message that returns IEnumerator (Start) runs as a coroutine.
		internal static bool Send(object target, string name)
		{
			var mi = Find(target.GetType(), name);
			if (mi == null)
				return false;
			Invoke(target, mi, null);
			return true;
		}

		internal static object Invoke(object target, MethodInfo mi, object[] args)
		{
			object result = null;
			try
			{
				result = mi.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target as Object);
				return null;
			}
			catch (Exception e)
			{
				Debug.LogException(e, target as Object);
				return null;
			}
			var routine = result as IEnumerator;
			var mb = target as MonoBehaviour;
			if (routine != null && mb != null && s_StartRoutineResults && !mb.m_Destroyed && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy)
				Coroutines.Start(mb, routine);
			return result;
		}

		// Off while a caller (StartCoroutine(string)) wants the IEnumerator back unstarted.
		static bool s_StartRoutineResults = true;

		// For Invoke and StartCoroutine(string): the method of that name with no parameter (or one, given value).
		internal static object CallByName(MonoBehaviour target, string name, object value)
		{
			var mi = value == null ? Find(target.GetType(), name) : FindOneArg(target.GetType(), name);
			if (mi == null && value == null)
				mi = FindOneArg(target.GetType(), name);
			if (mi == null)
			{
				Debug.LogError("Method " + name + " not found on " + target.GetType().Name);
				return null;
			}
			var args = mi.GetParameters().Length == 0 ? null : new[] { value };
			bool old = s_StartRoutineResults;
			s_StartRoutineResults = false;
			try
			{
				return Invoke(target, mi, args);
			}
			finally
			{
				s_StartRoutineResults = old;
			}
		}

		// For SendMessage: a method with no parameter, or one that accepts the value.
		internal static bool SendWithArgument(MonoBehaviour target, string name, object value)
		{
			var one = FindOneArg(target.GetType(), name);
			if (one != null && (value == null ? !one.GetParameters()[0].ParameterType.IsValueType : one.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
			{
				Invoke(target, one, new[] { value });
				return true;
			}
			var none = Find(target.GetType(), name);
			if (none != null)
			{
				Invoke(target, none, null);
				return true;
			}
			return false;
		}
	}
}
