// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite, with the texture enums: images that keep their size, settings and pixels set on them; nothing is drawn.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGBAHalf = 17,
		RGBAFloat = 20
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Shadowmap = 3,
		RGB565 = 4,
		Default = 7,
		ARGBFloat = 11,
		DefaultHDR = 9
	}

	public class Texture : Object
	{
		protected Texture() { }

		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		protected Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			m_Pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		public void SetPixels(Color[] colors)
		{
			m_Pixels = (Color[])colors.Clone();
		}

		/// <summary>Uploads to the graphics card in Unity; nothing to do here.</summary>
		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		protected RenderTexture() { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;

		public void Release()
		{
		}
	}

	public class Sprite : Object
	{
		protected Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>The pivot in pixels from the rect's corner, as Unity gives it.</summary>
		public Vector2 pivot { get; private set; }

		/// <summary>A sprite over that part of the texture; the pivot is given from 0 to 1 of the rect.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			var sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.name = texture != null ? texture.name : "";
			return sprite;
		}
	}
}
