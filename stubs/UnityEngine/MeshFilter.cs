// Engine stand-in (not Unity): MeshFilter; `mesh` gives this filter's own copy of the shared mesh (made on first use).
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		private Mesh m_shared_mesh;
		private bool m_instanced;

		public Mesh sharedMesh
		{
			get
			{
				return m_shared_mesh;
			}
			set
			{
				m_shared_mesh = value;
				m_instanced = false;
			}
		}

		public Mesh mesh
		{
			get
			{
				if (m_shared_mesh == null)
				{
					m_shared_mesh = new Mesh();
					m_instanced = true;
				}
				else if (!m_instanced)
				{
					Mesh copy = (Mesh)Instantiate(m_shared_mesh);
					copy.name = m_shared_mesh.name + " Instance";
					m_shared_mesh = copy;
					m_instanced = true;
				}
				return m_shared_mesh;
			}
			set
			{
				m_shared_mesh = value;
				m_instanced = value != null;
			}
		}
	}
}
