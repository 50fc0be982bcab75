/*
 * Merges many mesh instances into one Mesh with a single triangle list. CombineMeshes first sizes
 * the output buffers from all non-null meshes. It then runs one pass per vertex attribute, each
 * walking the meshes in order and writing each one's data at a running offset. Finally it appends
 * each chosen submesh's triangles, with indices shifted into the combined vertex buffer.
 * Positions, normals and tangents are baked through each instance's matrix so that all of them
 * share one space.
 */
using UnityEngine;

// This turns a bunch of meshes into one mesh (uses sub meshes)
public static class MeshCombineUtility
{
	/// <summary>
	/// Holds one input: the mesh, which of its submeshes supplies triangles, and the matrix that
	/// places it; all of the mesh's vertices are copied, whichever submesh is picked.
	/// </summary>
	public struct MeshInstanceData
	{
		public Mesh mesh;
		public int sub_mesh_index;
		public Matrix4x4 transform;
	}

	public static Mesh CombineMeshes(MeshInstanceData[] meshes, bool generate_strips)
	{
		int vertex_buffer_size = 0;
		int index_buffer_size = 0;
		int triangle_strip_size = 0;

		// Sub meshes are triangle lists and Unity has no strip topology, so always combine as lists
		generate_strips = false;

		for (int i = 0; i < meshes.Length; i++)
		{
			if (meshes[i].mesh != null)
			{
				vertex_buffer_size += meshes[i].mesh.vertexCount;
				if (generate_strips)
				{
					int indices = meshes[i].mesh.GetTriangles(meshes[i].sub_mesh_index).Length;
					if (indices == 0)
					{
						// GeneratTriangleStrips expects a triangular mesh
						generate_strips = false;
					}
					else
					{
						if (triangle_strip_size != 0)
						{
							// not the first, add degenerate triangles
							if ((triangle_strip_size & 1) == 1)
								triangle_strip_size += 3;
							else
								triangle_strip_size += 2;
						}
						triangle_strip_size += indices;
					}
				}
			}
		}

		if (!generate_strips)
		{
			// The list size is the sum of the chosen submeshes' index counts; for example,
			// submeshes of 6 and 36 indices give 42.
			for (int i = 0; i < meshes.Length; i++)
			{
				if (meshes[i].mesh != null)
					index_buffer_size += meshes[i].mesh.GetTriangles(meshes[i].sub_mesh_index).Length;
			}
		}

		var vertices = new Vector3[vertex_buffer_size];
		var normals = new Vector3[vertex_buffer_size];
		var tangets = new Vector4[vertex_buffer_size];
		
		var uv = new Vector2[vertex_buffer_size];
		var uv1 = new Vector2[vertex_buffer_size];
		var triangles = new int[index_buffer_size];
		var triangle_strips = new int[triangle_strip_size];
		
		int index_offset = 0;
		// Each attribute pass restarts index_offset at zero because every copy call advances it by
		// that mesh's vertexCount, so mesh i starts at the same position in every array.
		for (int i = 0; i < meshes.Length; i++)
		{
			if (meshes[i].mesh != null)
			{
				copy_vertices(
					meshes[i].mesh.vertexCount,
					meshes[i].mesh.vertices,
					vertices,
					ref index_offset,
					meshes[i].transform
				);
			}
		}
		
		index_offset = 0;
		for (int i = 0; i < meshes.Length; i++)
		{
			if (meshes[i].mesh != null)
			{
				// The inverse transpose keeps normals perpendicular to their surfaces when the
				// matrix scales unevenly; multiplying by the plain matrix would tilt them.
				var invTranspose = meshes[i].transform.inverse.transpose;

				copy_normals(
					meshes[i].mesh.vertexCount,
					meshes[i].mesh.normals,
					normals,
					ref index_offset,
					invTranspose
				);
			}
		}

		index_offset = 0;
		for (int i = 0; i < meshes.Length; i++)
		{
			if (meshes[i].mesh != null)
			{
				var invTranspose = meshes[i].transform.inverse.transpose;

				copy_tangents(
					meshes[i].mesh.vertexCount,
					meshes[i].mesh.tangents,
					tangets,
					ref index_offset,
					invTranspose
				);
			}
		}

		index_offset = 0;
		for (int i = 0; i < meshes.Length; i++)
		{
			if (meshes[i].mesh != null)
			{
				copy_vertices(
					meshes[i].mesh.vertexCount,
					meshes[i].mesh.uv,
					uv,
					ref index_offset
				);
			}
		}
		
		index_offset = 0;
		for (int i = 0; i < meshes.Length; i++)
		{
			if (meshes[i].mesh != null)
			{
				copy_vertices(
					meshes[i].mesh.vertexCount,
					meshes[i].mesh.uv2,
					uv1,
					ref index_offset
				);
			}
		}

		int triangle_offset_index = 0;
		int triangle_strip_offset_index = 0;
		int vertexOffset = 0;
		for (int i = 0; i < meshes.Length; i++)
		{
			if (meshes[i].mesh != null)
			{
				if (generate_strips)
				{
					int[] strip_triangles = meshes[i].mesh.GetTriangles(meshes[i].sub_mesh_index);
					if (triangle_strip_offset_index != 0)
					{
						// degenerate begin
						if ((triangle_strip_offset_index & 1) == 1)
						{
							triangle_strips[triangle_strip_offset_index] = triangle_strips[triangle_strip_offset_index - 1];
							triangle_strips[triangle_strip_offset_index + 1] = strip_triangles[0] + vertexOffset;
							triangle_strips[triangle_strip_offset_index + 2] = strip_triangles[0] + vertexOffset;
							triangle_strip_offset_index += 3;
						}
						else
						{
							triangle_strips[triangle_strip_offset_index] = triangle_strips[triangle_strip_offset_index - 1];
							triangle_strips[triangle_strip_offset_index + 1] = strip_triangles[0] + vertexOffset;
							triangle_strip_offset_index += 2;
						}
					}

					// now the strip
					for (int j = 0; j < strip_triangles.Length; j++)
						triangle_strips[j + triangle_strip_offset_index] = strip_triangles[j] + vertexOffset;

					triangle_strip_offset_index += strip_triangles.Length;
				}
				else
				{
					// Indices are shifted by the number of vertices already written: if the first
					// mesh has 4 vertices, the second mesh's index 0 becomes 4.
					int[] submesh_triangles = meshes[i].mesh.GetTriangles(meshes[i].sub_mesh_index);

					for (int j = 0; j < submesh_triangles.Length; j++)
						triangles[j + triangle_offset_index] = submesh_triangles[j] + vertexOffset;

					triangle_offset_index += submesh_triangles.Length;
				}
				vertexOffset += meshes[i].mesh.vertexCount;
			}
		}

		// The result has one submesh that holds every input's triangles.
		var combinedMesh = new Mesh { name = "Combined Mesh" };

		combinedMesh.vertices = vertices;
		combinedMesh.normals = normals;
		combinedMesh.uv = uv;
		combinedMesh.uv2 = uv1;
		combinedMesh.tangents = tangets;

		if (generate_strips)
			combinedMesh.SetTriangles(triangle_strips, 0);
		else
			combinedMesh.triangles = triangles;

		return combinedMesh;
	}

	public static void copy_vertices(int vertex_count, Vector3[] source, Vector3[] destination, ref int offset, Matrix4x4 transform)
	{
		if (source == null || destination == null)
		{
			return;
		}

		// Copies as many items as the source holds but still advances offset by vertex_count, so
		// an empty attribute array leaves default values in its slots without shifting later
		// meshes.
		for (int i = 0; i < source.Length; i++)
		{
			destination[i + offset] = transform.MultiplyPoint(source[i]);
		}

		offset += vertex_count;
	}


	public static void copy_normals(int vertex_count, Vector3[] source, Vector3[] destination, ref int offset, Matrix4x4 transform)
	{
		if (source == null || destination == null)
		{
			return;
		}

		for (int i = 0; i < source.Length; i++)
		{
			// Normalizing after the matrix removes any length change that scaling introduces.
			destination[i + offset] = transform.MultiplyVector(source[i]).normalized;
		}

		offset += vertex_count;
	}

	/// <summary>
	/// Copies 2D attributes such as UVs unchanged, with no transform applied.
	/// </summary>
	public static void copy_vertices(int vertex_count, Vector2[] source, Vector2[] destination, ref int offset)
	{
		if (source == null || destination == null)
		{
			return;
		}

		for (int i = 0; i < source.Length; i++)
		{
			destination[i + offset] = source[i];

		}

		offset += vertex_count;
	}

	public static void copy_tangents(int vertex_count, Vector4[] source, Vector4[] destination, ref int offset, Matrix4x4 transform)
	{
		if (source == null || destination == null)
		{
			return;
		}

		for (int i = 0; i < source.Length; i++)
		{
			var temp = transform.MultiplyVector(source[i]).normalized;
			destination[i + offset] = temp;
			// Passing through the Vector3 transform leaves w at zero, so the source tangent's w is
			// copied back unchanged.
			destination[i + offset].w = source[i].w;
		}

		offset += vertex_count;
	}
}
