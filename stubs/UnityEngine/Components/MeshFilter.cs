// Stand-in for UnityEngine.MeshFilter and UnityEngine.TextMesh: a mesh holder (mesh is this object's own copy, sharedMesh the asset) and a 3D text that keeps its text and color.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Owned;
		// Which filter made its own mesh: a copy made by Instantiate shares it until it reads mesh.
		int m_OwnedBy;

		int Identity { get { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); } }

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; m_Owned = false; }
		}

		/// <summary>This filter's own mesh: a copy of the shared one made on first read, or a new empty one.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
					m_Owned = true;
					m_OwnedBy = Identity;
				}
				else if (!m_Owned || m_OwnedBy != Identity)
				{
					var copy = new Mesh();
					copy.name = m_Mesh.name + " Instance";
					copy.vertices = m_Mesh.vertices;
					copy.normals = m_Mesh.normals;
					copy.triangles = m_Mesh.triangles;
					m_Mesh = copy;
					m_Owned = true;
					m_OwnedBy = Identity;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; m_OwnedBy = Identity; }
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}
}
