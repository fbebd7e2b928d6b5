// Stand-in for UnityEngine.Screen, Resolution, Cursor and QualitySettings: a 1920x1080 screen whose size SetResolution changes, a cursor and quality settings that keep what is set.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public static class Screen
	{
		static int s_Width = 1920;
		static int s_Height = 1080;

		/// <summary>The game window's size in pixels.</summary>
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		public static bool fullScreen { get; set; } = true;

		/// <summary>The display's own mode, which SetResolution does not change.</summary>
		public static Resolution currentResolution
		{
			get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			if (width > 0) s_Width = width;
			if (height > 0) s_Height = height;
			fullScreen = fullscreen;
		}
	}

	public enum CursorMode
	{
		Auto = 0,
		ForceSoftware = 1
	}

	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }

		/// <summary>Nothing is drawn.</summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}

	public enum ShadowResolution
	{
		Low = 0,
		Medium = 1,
		High = 2,
		VeryHigh = 3
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
		ForceEnable = 2
	}

	public static class QualitySettings
	{
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
	}
}
