// Engine stand-in (not Unity): Mesh, vertex and index arrays kept as set (arrays are copied in and out, as Unity's),
// with sub-meshes, bounds and normal recalculation. A start builder makes a blank placeholder with new Mesh() and, for
// a shape with bounds, Mesh.create_box(size) (a box of that size around the origin).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum MeshTopology
	{
		Triangles = 0,
	}

	public sealed class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Vector3[] m_normals = new Vector3[0];
		private Vector4[] m_tangents = new Vector4[0];
		private Vector2[] m_uv = new Vector2[0];
		private Vector2[] m_uv2 = new Vector2[0];
		private List<int[]> m_sub_meshes = new List<int[]> { new int[0] };
		private List<MeshTopology> m_topologies = new List<MeshTopology> { MeshTopology.Triangles };
		private Bounds m_bounds;

		public Mesh()
		{
			name = string.Empty;
		}

		// host/builder-facing: a closed box of the given size centered on the origin (8 vertices, 12 triangles)
		public static Mesh create_box(Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Mesh mesh = new Mesh();
			mesh.name = "Box";
			mesh.vertices = new Vector3[]
			{
				new Vector3(-h.x, -h.y, -h.z), new Vector3(h.x, -h.y, -h.z), new Vector3(h.x, h.y, -h.z), new Vector3(-h.x, h.y, -h.z),
				new Vector3(-h.x, -h.y, h.z), new Vector3(h.x, -h.y, h.z), new Vector3(h.x, h.y, h.z), new Vector3(-h.x, h.y, h.z)
			};
			mesh.triangles = new int[]
			{
				0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4,
				3, 6, 2, 3, 7, 6, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5
			};
			mesh.RecalculateNormals();
			return mesh;
		}

		public Vector3[] vertices
		{
			get
			{
				return (Vector3[])m_vertices.Clone();
			}
			set
			{
				m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}

		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = copy(value); } }
		public Vector4[] tangents { get { return (Vector4[])m_tangents.Clone(); } set { m_tangents = copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = copy(value); } }
		public Vector2[] uv2 { get { return (Vector2[])m_uv2.Clone(); } set { m_uv2 = copy(value); } }

		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }

		public int subMeshCount
		{
			get
			{
				return m_sub_meshes.Count;
			}
			set
			{
				int count = Math.Max(0, value);
				while (m_sub_meshes.Count < count)
				{
					m_sub_meshes.Add(new int[0]);
					m_topologies.Add(MeshTopology.Triangles);
				}
				while (m_sub_meshes.Count > count)
				{
					m_sub_meshes.RemoveAt(m_sub_meshes.Count - 1);
					m_topologies.RemoveAt(m_topologies.Count - 1);
				}
			}
		}

		// every sub-mesh's triangles together; setting makes one sub-mesh
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				for (int i = 0; i < m_sub_meshes.Count; i++)
				{
					if (m_topologies[i] == MeshTopology.Triangles)
					{
						all.AddRange(m_sub_meshes[i]);
					}
				}
				return all.ToArray();
			}
			set
			{
				int[] indices = value != null ? (int[])value.Clone() : new int[0];
				check_indices(indices);
				// Assigning triangles leaves the bounds as they are in this stub; Unity
				// recalculates them on this assignment.
				m_sub_meshes = new List<int[]> { indices };
				m_topologies = new List<MeshTopology> { MeshTopology.Triangles };
			}
		}

		public int[] GetTriangles(int submesh)
		{
			check_submesh(submesh);
			return m_topologies[submesh] == MeshTopology.Triangles ? (int[])m_sub_meshes[submesh].Clone() : new int[0];
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			// Unity's SetTriangles also recalculates the bounds by default; here the bounds stay
			// as they are.
			SetIndices(triangles, MeshTopology.Triangles, submesh);
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			if (submesh < 0)
			{
				throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
			}
			// An index at or past subMeshCount grows the count here; Unity rejects it as out of
			// range instead.
			if (submesh >= m_sub_meshes.Count)
			{
				subMeshCount = submesh + 1;
			}
			int[] copy_of = indices != null ? (int[])indices.Clone() : new int[0];
			check_indices(copy_of);
			m_sub_meshes[submesh] = copy_of;
			m_topologies[submesh] = topology;
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				m_bounds = new Bounds();
				return;
			}
			Bounds result = new Bounds(m_vertices[0], Vector3.zero);
			for (int i = 1; i < m_vertices.Length; i++)
			{
				result.Encapsulate(m_vertices[i]);
			}
			m_bounds = result;
		}

		// area-weighted vertex normals of the triangles (clockwise front faces, as Unity's)
		public void RecalculateNormals()
		{
			Vector3[] result = new Vector3[m_vertices.Length];
			int[] all = triangles;
			for (int i = 0; i + 2 < all.Length; i += 3)
			{
				int a = all[i], b = all[i + 1], c = all[i + 2];
				Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				result[a] += face;
				result[b] += face;
				result[c] += face;
			}
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = result[i].normalized;
			}
			m_normals = result;
		}

		private void check_submesh(int submesh)
		{
			if (submesh < 0 || submesh >= m_sub_meshes.Count)
			{
				throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
			}
		}

		private void check_indices(int[] indices)
		{
			foreach (int index in indices)
			{
				if (index < 0 || index >= m_vertices.Length)
				{
					throw new ArgumentException("Mesh.SetTriangles: some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + m_vertices.Length);
				}
			}
		}

		private static T[] copy<T>(T[] value)
		{
			return value != null ? (T[])value.Clone() : new T[0];
		}
	}
}
