// Stand-in for the ParadoxNotion.Design attributes tasks carry for the graph editor: Name, Category, Description, SliderField, RequiredField.
using System;

namespace ParadoxNotion.Design
{
	[AttributeUsage(AttributeTargets.Class)]
	public class NameAttribute : Attribute
	{
		public readonly string name;
		public NameAttribute(string name) { this.name = name; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CategoryAttribute : Attribute
	{
		public readonly string category;
		public CategoryAttribute(string category) { this.category = category; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DescriptionAttribute : Attribute
	{
		public readonly string description;
		public DescriptionAttribute(string description) { this.description = description; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SliderFieldAttribute : Attribute
	{
		public readonly float left;
		public readonly float right;
		public SliderFieldAttribute(float left, float right) { this.left = left; this.right = right; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RequiredFieldAttribute : Attribute { }
}
