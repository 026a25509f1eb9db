// Stand-in of the Unity engine (Mesh, MeshFilter), written for this project: a mesh keeps its
// vertices and triangles and computes its bounds; nothing is uploaded or drawn. Reading
// MeshFilter.mesh gives the filter its own copy of the shared mesh, once, as Unity does.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = Array.Empty<Vector3>();
		int[] m_Triangles = Array.Empty<int>();

		public Mesh() { }
		internal Mesh(Mesh source)
		{
			m_Vertices = (Vector3[])source.m_Vertices.Clone();
			m_Triangles = (int[])source.m_Triangles.Clone();
			bounds = source.bounds;
			name = source.name;
		}

		public int vertexCount => m_Vertices.Length;
		public Bounds bounds { get; set; }
		public Vector3[] vertices {
			get => (Vector3[])m_Vertices.Clone();
			set { m_Vertices = (Vector3[])(value ?? Array.Empty<Vector3>()).Clone(); RecalculateBounds(); }
		}
		/// <summary>Indices into the vertices, three a triangle; a bad array is refused with an error, as in Unity.</summary>
		public int[] triangles {
			get => (int[])m_Triangles.Clone();
			set {
				var t = value ?? Array.Empty<int>();
				if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.", this); return; }
				foreach (var i in t) if (i < 0 || i >= m_Vertices.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.", this); return; }
				m_Triangles = (int[])t.Clone();
			}
		}
		public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
		/// <summary>A hint for frequent updates; nothing to optimise here.</summary>
		public void MarkDynamic() { }
		public void Clear()
		{
			m_Vertices = Array.Empty<Vector3>();
			m_Triangles = Array.Empty<int>();
			bounds = default;
		}
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = default; return; }
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (var v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;
		bool owned;
		public Mesh sharedMesh {
			get => shared;
			set { shared = value; owned = false; }
		}
		/// <summary>The filter's own mesh: a copy of the shared one on first use, or a new empty mesh.</summary>
		public Mesh mesh {
			get {
				if (owned && shared != null) return shared;
				shared = shared == null ? new Mesh() : new Mesh(shared) { name = shared.name + " Instance" };
				owned = true;
				return shared;
			}
			set { shared = value; owned = true; }
		}
	}
}
