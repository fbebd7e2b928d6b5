// Stand-in for UnityEngine.Material and UnityEngine.Shader: a material keeps the properties set on it in dictionaries; a shader is a name; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
		static readonly Dictionary<string, Texture> s_GlobalTextures = new Dictionary<string, Texture>();

		protected Shader() { }

		internal Shader(string name) { this.name = name; }

		public bool isSupported { get { return true; } }

		/// <summary>A shader of that name; every name is known.</summary>
		public static Shader Find(string name)
		{
			return new Shader(name);
		}

		/// <summary>The same id for the same name, for the whole run.</summary>
		public static int PropertyToID(string name)
		{
			lock (s_PropertyIds)
			{
				int id;
				if (!s_PropertyIds.TryGetValue(name, out id))
				{
					id = s_PropertyIds.Count + 1;
					s_PropertyIds[name] = id;
				}
				return id;
			}
		}

		static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();

		public static void SetGlobalFloat(string name, float value)
		{
			s_GlobalFloats[name] = value;
		}

		public static void SetGlobalTexture(string name, Texture value)
		{
			s_GlobalTextures[name] = value;
		}

		public static Texture GetGlobalTexture(string name)
		{
			Texture t;
			return s_GlobalTextures.TryGetValue(name, out t) ? t : null;
		}

		public static void WarmupAllShaders()
		{
		}
	}

	public class Material : Object
	{
		const string ColorProperty = "_Color";
		const string MainTexProperty = "_MainTex";

		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		protected Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		/// <summary>A copy of the source: same shader, same property values.</summary>
		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			shader = source.shader;
			foreach (var p in source.m_Floats) m_Floats[p.Key] = p.Value;
			foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (var p in source.m_Vectors) m_Vectors[p.Key] = p.Value;
			foreach (var p in source.m_Textures) m_Textures[p.Key] = p.Value;
		}

		public Shader shader { get; set; }

		/// <summary>The "_Color" property; white until set.</summary>
		public Color color
		{
			get { return GetColor(ColorProperty); }
			set { SetColor(ColorProperty, value); }
		}

		/// <summary>The "_MainTex" property.</summary>
		public Texture mainTexture
		{
			get { return GetTexture(MainTexProperty); }
			set { SetTexture(MainTexProperty, value); }
		}

		/// <summary>True for a property set on this material, and for "_Color" and "_MainTex" that every shader here has.</summary>
		public bool HasProperty(string name)
		{
			if (name == ColorProperty || name == MainTexProperty)
				return true;
			return m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name)
				|| m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name);
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float f;
			return m_Floats.TryGetValue(name, out f) ? f : 0f;
		}

		public void SetColor(string name, Color value) { m_Colors[name] = value; }

		public Color GetColor(string name)
		{
			Color c;
			if (m_Colors.TryGetValue(name, out c)) return c;
			return name == ColorProperty ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f);
		}

		public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }

		public Vector4 GetVector(string name)
		{
			Vector4 v;
			return m_Vectors.TryGetValue(name, out v) ? v : new Vector4(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture t;
			return m_Textures.TryGetValue(name, out t) ? t : null;
		}
	}
}
