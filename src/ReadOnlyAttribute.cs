using System;
using UnityEngine;

/// <summary>
/// Shows a field in the inspector without letting it be edited, for values the game fills in
/// while it runs.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute
{
}
