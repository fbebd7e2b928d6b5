using System;
using UnityEngine;

/// <summary>
/// Sets the order in which an enum field's values are listed in the inspector: a comma separated
/// list of the values as ints, e.g. "0,2,3,1".
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumOrderAttribute : PropertyAttribute
{
	public readonly int[] order;

	public EnumOrderAttribute(string orderString)
	{
		string[] parts = orderString.Split(',');
		order = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			order[i] = int.Parse(parts[i].Trim());
		}
	}
}
