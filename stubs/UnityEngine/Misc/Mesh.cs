// Stand-in for UnityEngine.Mesh and CombineInstance: vertex, normal and triangle arrays with normals recalculated and meshes combined for real; nothing is drawn.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		int[] m_Triangles = new int[0];

		public Mesh() { }

		/// <summary>A copy of the vertices, as in Unity.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		/// <summary>One normal per vertex; up while none were set or calculated.</summary>
		public Vector3[] normals
		{
			get
			{
				if (m_Normals.Length == m_Vertices.Length)
					return (Vector3[])m_Normals.Clone();
				var n = new Vector3[m_Vertices.Length];
				for (int i = 0; i < n.Length; i++)
					n[i] = new Vector3(0f, 1f, 0f);
				return n;
			}
			set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		internal bool hasVertices { get { return m_Vertices.Length > 0; } }

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		/// <summary>The local box around the vertices.</summary>
		public Bounds bounds
		{
			get
			{
				if (m_Vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = m_Vertices[0], max = m_Vertices[0];
				for (int i = 1; i < m_Vertices.Length; i++)
				{
					var v = m_Vertices[i];
					min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
					max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		/// <summary>Each vertex's normal is the normalised sum of the normals of the triangles that use it.</summary>
		public void RecalculateNormals()
		{
			var n = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length)
					continue;
				var face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>Replaces this mesh with all the given meshes, each moved by its matrix, in one submesh.</summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			var verts = new System.Collections.Generic.List<Vector3>();
			var norms = new System.Collections.Generic.List<Vector3>();
			var tris = new System.Collections.Generic.List<int>();
			foreach (var ci in combine)
			{
				var m = ci.mesh;
				if (m == null)
					continue;
				int offset = verts.Count;
				var mv = m.m_Vertices;
				var mn = m.normals;
				var matrix = ci.transform;
				for (int i = 0; i < mv.Length; i++)
				{
					verts.Add(matrix.MultiplyPoint3x4(mv[i]));
					norms.Add(matrix.MultiplyVector(mn[i]).normalized);
				}
				foreach (int index in m.m_Triangles)
					tris.Add(index + offset);
			}
			m_Vertices = verts.ToArray();
			m_Normals = norms.ToArray();
			m_Triangles = tris.ToArray();
		}
	}
}
