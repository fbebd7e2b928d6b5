/*
 * Empty PropertyAttribute subclass that marks a serialized field and holds no data or logic.
 */
using UnityEngine;

public class EnumMultiSelectFlagsAttribute : PropertyAttribute
{

}
