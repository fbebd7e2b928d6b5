// Stand-in for NodeCanvas.Framework.BBParameter and BBParameter<T>: a task's value, either its own or a blackboard variable's when bound by name.
using System;

namespace NodeCanvas.Framework
{
	public abstract class BBParameter
	{
		string m_Name;

		// The blackboard the owning task runs with (set when the task is started).
		public IBlackboard bb { get; set; }

		// The name of the blackboard variable the parameter reads and writes; null or empty when it holds its own value.
		public string name
		{
			get { return m_Name; }
			set { m_Name = string.IsNullOrEmpty(value) ? null : value; }
		}

		public bool useBlackboard { get { return m_Name != null; } }

		// The type of the bound variable; null when the parameter is not bound to one.
		public Type refType
		{
			get
			{
				if (m_Name == null || bb == null)
					return null;
				var v = bb.GetVariable(m_Name);
				return v == null ? null : v.varType;
			}
		}

		public abstract Type varType { get; }

		// A parameter with the same value or binding, for a copy of its task.
		internal BBParameter Copy()
		{
			var copy = (BBParameter)MemberwiseClone();
			copy.bb = null;
			return copy;
		}

		public abstract object objectValue { get; set; }

		public override string ToString()
		{
			if (m_Name != null)
				return "$" + m_Name;
			var v = objectValue;
			return v == null ? "NULL" : v.ToString();
		}
	}

	public class BBParameter<T> : BBParameter
	{
		T m_Value;

		public BBParameter() { }

		public BBParameter(T value) { m_Value = value; }

		public T value
		{
			get
			{
				if (useBlackboard && bb != null)
					return bb.GetValue<T>(name);
				return m_Value;
			}
			set
			{
				if (useBlackboard && bb != null)
					bb.SetValue(name, value);
				else
					m_Value = value;
			}
		}

		public override Type varType { get { return typeof(T); } }

		public override object objectValue
		{
			get { return value; }
			set { this.value = value == null ? default(T) : (T)value; }
		}

		public static implicit operator BBParameter<T>(T value)
		{
			return new BBParameter<T>(value);
		}
	}
}
