// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, LineRenderer, TrailRenderer): they keep their materials, switches and points and draw nothing; bounds come from the transform.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Replaced, never written into, so a copied renderer never shares an array with its source.
		Material[] m_Materials = new Material[0];
		bool[] m_Instanced = new bool[0];
		// Which renderer made the instances: a copy made by Instantiate shares them as its shared
		// materials, and makes its own on first read, as in Unity.
		int m_InstancedBy;

		int Identity { get { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); } }

		bool IsInstanced(int index)
		{
			if (m_InstancedBy != Identity)
			{
				m_Instanced = new bool[m_Materials.Length];
				m_InstancedBy = Identity;
			}
			return m_Instanced[index];
		}

		public bool enabled { get; set; } = true;

		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public int sortingOrder { get; set; }

		/// <summary>The first material, shared with every renderer that uses it.</summary>
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetSlot(0, value, false); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = new bool[m_Materials.Length];
				m_InstancedBy = Identity;
			}
		}

		/// <summary>This renderer's own copy of the first material, made on first read as Unity does
		/// (named "... (Instance)"); a blank one when it has none.</summary>
		public Material material
		{
			get { return InstanceAt(0); }
			set { SetSlot(0, value, true); }
		}

		/// <summary>This renderer's own copies of all its materials.</summary>
		public Material[] materials
		{
			get
			{
				if (m_Materials.Length == 0)
					InstanceAt(0);
				for (int i = 0; i < m_Materials.Length; i++)
					InstanceAt(i);
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = new bool[m_Materials.Length];
				for (int i = 0; i < m_Instanced.Length; i++)
					m_Instanced[i] = true;
				m_InstancedBy = Identity;
			}
		}

		/// <summary>The world box of the mesh this object's MeshFilter holds, else a box the size of
		/// the transform's scale around its position.</summary>
		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				if (mesh == null && this is SkinnedMeshRenderer)
					mesh = ((SkinnedMeshRenderer)this).sharedMesh;
				if (mesh != null && mesh.hasVertices)
					return BoundsUtility.TransformBounds(transform, mesh.bounds);
				return BoundsUtility.TransformBounds(transform, new Bounds(Vector3.zero, Vector3.one));
			}
		}

		Material InstanceAt(int index)
		{
			if (index >= m_Materials.Length || m_Materials[index] == null)
			{
				var blank = new Material((Shader)null);
				blank.name = "Default-Material (Instance)";
				SetSlot(index, blank, true);
				return blank;
			}
			if (!IsInstanced(index))
			{
				var source = m_Materials[index];
				var copy = new Material(source);
				copy.name = source.name + " (Instance)";
				SetSlot(index, copy, true);
				return copy;
			}
			return m_Materials[index];
		}

		void SetSlot(int index, Material value, bool instanced)
		{
			if (m_InstancedBy != Identity)
				m_Instanced = new bool[m_Materials.Length];
			int length = System.Math.Max(m_Materials.Length, index + 1);
			var mats = new Material[length];
			var inst = new bool[length];
			System.Array.Copy(m_Materials, mats, m_Materials.Length);
			System.Array.Copy(m_Instanced, inst, m_Instanced.Length);
			mats[index] = value;
			inst[index] = instanced;
			m_Materials = mats;
			m_Instanced = inst;
			m_InstancedBy = Identity;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set
			{
				var p = new Vector3[System.Math.Max(0, value)];
				System.Array.Copy(m_Positions, p, System.Math.Min(p.Length, m_Positions.Length));
				m_Positions = p;
			}
		}

		/// <summary>Sets a point; the line grows to hold it.</summary>
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= m_Positions.Length)
				positionCount = index + 1;
			var p = (Vector3[])m_Positions.Clone();
			p[index] = position;
			m_Positions = p;
		}
	}

	public class TrailRenderer : Renderer
	{
		/// <summary>How long a trail point lives, in seconds.</summary>
		public float time { get; set; } = 5f;
	}

	/// <summary>World boxes from local boxes and transforms, for renderers and colliders.</summary>
	internal static class BoundsUtility
	{
		/// <summary>The world axis-aligned box around the eight corners of a local box.</summary>
		public static Bounds TransformBounds(Transform t, Bounds local)
		{
			Vector3 c = local.center, e = local.extents;
			Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3(
					c.x + ((i & 1) == 0 ? -e.x : e.x),
					c.y + ((i & 2) == 0 ? -e.y : e.y),
					c.z + ((i & 4) == 0 ? -e.z : e.z));
				var w = t.TransformPoint(corner);
				min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
				max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
