// Stand-in for ParadoxNotion.CompareMethod and OperationTools: the comparisons condition tasks make.
namespace ParadoxNotion
{
	public enum CompareMethod
	{
		EqualTo,
		GreaterThan,
		LessThan,
		GreaterOrEqualTo,
		LessOrEqualTo
	}

	public static class OperationTools
	{
		public static string GetCompareString(CompareMethod cm)
		{
			switch (cm)
			{
				case CompareMethod.EqualTo: return " == ";
				case CompareMethod.GreaterThan: return " > ";
				case CompareMethod.LessThan: return " < ";
				case CompareMethod.GreaterOrEqualTo: return " >= ";
				default: return " <= ";
			}
		}

		// Compares a with b; for the "equal" methods, values closer than floatingPoint count as equal.
		public static bool Compare(float a, float b, CompareMethod cm, float floatingPoint)
		{
			bool equal = System.Math.Abs(a - b) <= floatingPoint;
			switch (cm)
			{
				case CompareMethod.EqualTo: return equal;
				case CompareMethod.GreaterThan: return a > b;
				case CompareMethod.LessThan: return a < b;
				case CompareMethod.GreaterOrEqualTo: return a > b || equal;
				default: return a < b || equal;
			}
		}
	}
}
