// Stand-in for UnityEngine.SerializeField and HideInInspector: markers that JsonUtility reads (SerializeField) or ignores.
using System;

namespace UnityEngine
{
	// A non-public field that is serialized all the same.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	// A serialized field hidden in the editor; still serialized.
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class HideInInspector : Attribute { }
}
