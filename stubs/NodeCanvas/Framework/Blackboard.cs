// Stand-in for NodeCanvas.Framework.IBlackboard, Blackboard and Variable: named variables a graph and its tasks share.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NodeCanvas.Framework
{
	public interface IBlackboard
	{
		T GetValue<T>(string varName);
		Variable SetValue(string varName, object value);
		Variable GetVariable(string varName);
		Variable<T> GetVariable<T>(string varName);
		bool HasValue(string varName);
		Variable AddVariable(string varName, object value);
		string[] GetVariableNames();
	}

	public abstract class Variable
	{
		public string name { get; internal set; }
		public abstract Type varType { get; }
		public abstract object objectValue { get; set; }

		internal static Variable Create(string name, Type type, object value)
		{
			var v = (Variable)Activator.CreateInstance(typeof(Variable<>).MakeGenericType(type));
			v.name = name;
			v.objectValue = value;
			return v;
		}

		// The value as a T: a T as it is, a number or string converted, else T's default.
		internal static T Convert<T>(object value)
		{
			if (value is T)
				return (T)value;
			if (value == null)
				return default(T);
			if (value is UnityEngine.Object && (UnityEngine.Object)value == null)
				return default(T);
			try
			{
				var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
				if (target.IsEnum)
					return (T)Enum.ToObject(target, value);
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
					return (T)System.Convert.ChangeType(value, target);
			}
			catch (Exception) { }
			return default(T);
		}
	}

	public class Variable<T> : Variable
	{
		public T value;

		public override Type varType { get { return typeof(T); } }

		public override object objectValue
		{
			get { return value; }
			set { this.value = Convert<T>(value); }
		}
	}

	public class Blackboard : MonoBehaviour, IBlackboard
	{
		readonly Dictionary<string, Variable> m_Variables = new Dictionary<string, Variable>();

		public Dictionary<string, Variable> variables { get { return m_Variables; } }

		public T GetValue<T>(string varName)
		{
			Variable v;
			if (varName == null || !m_Variables.TryGetValue(varName, out v))
				return default(T);
			return Variable.Convert<T>(v.objectValue);
		}

		// Sets the variable, adding it (typed after the value) when there is none. A value of another type replaces it.
		public Variable SetValue(string varName, object value)
		{
			Variable v;
			if (m_Variables.TryGetValue(varName, out v))
			{
				if (value == null || v.varType.IsInstanceOfType(value))
				{
					v.objectValue = value;
					return v;
				}
			}
			return AddVariable(varName, value);
		}

		public Variable GetVariable(string varName)
		{
			Variable v;
			return varName != null && m_Variables.TryGetValue(varName, out v) ? v : null;
		}

		// The variable as a Variable<T>; one of another type is converted to T. Null when there is none.
		public Variable<T> GetVariable<T>(string varName)
		{
			var v = GetVariable(varName);
			if (v == null)
				return null;
			var typed = v as Variable<T>;
			if (typed == null)
			{
				typed = new Variable<T> { name = varName, value = Variable.Convert<T>(v.objectValue) };
				m_Variables[varName] = typed;
			}
			return typed;
		}

		public bool HasValue(string varName)
		{
			return varName != null && m_Variables.ContainsKey(varName);
		}

		public Variable AddVariable(string varName, object value)
		{
			var v = Variable.Create(varName, value == null ? typeof(object) : value.GetType(), value);
			m_Variables[varName] = v;
			return v;
		}

		// Adds a variable of a given type (the stand-in's own, for hosts and tests that fill a blackboard).
		public Variable AddVariable(string varName, Type type, object value = null)
		{
			var v = Variable.Create(varName, type, value);
			m_Variables[varName] = v;
			return v;
		}

		public string[] GetVariableNames()
		{
			return m_Variables.Keys.ToArray();
		}
	}
}
