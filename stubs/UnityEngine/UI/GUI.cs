// Stand-in for UnityEngine.GUI, GUILayout and GUILayoutOption (immediate-mode GUI): nothing is drawn; a button or toggle the host pressed through UnityStandIn.UIHost answers once, and what was drawn is listed by UIHost.Show.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		public static void Label(Rect position, string text)
		{
			UnityStandIn.UIHost.GuiLabel(text);
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return UnityStandIn.UIHost.GuiButton(text);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			UnityStandIn.UIHost.GuiLabel(text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return UnityStandIn.UIHost.GuiToggle(value, text);
		}

		public static void Space(float pixels)
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}
	}
}
