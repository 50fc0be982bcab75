// Engine stand-in (not Unity): Renderer, MeshRenderer and SpriteRenderer; nothing is drawn, state is kept.
// `material` gives this renderer's own copy of the shared material (made on first use, as Unity does).
// bounds = the MeshFilter's mesh bounds (or the sprite's) in world space; a zero box at the position without either.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_enabled = true;
		private Material[] m_shared_materials = new Material[0];
		private bool[] m_instanced = new bool[0];

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		public Material sharedMaterial
		{
			get
			{
				return m_shared_materials.Length > 0 ? m_shared_materials[0] : null;
			}
			set
			{
				if (m_shared_materials.Length == 0)
				{
					m_shared_materials = new Material[1];
					m_instanced = new bool[1];
				}
				m_shared_materials[0] = value;
				m_instanced[0] = false;
			}
		}

		public Material[] sharedMaterials
		{
			get
			{
				return (Material[])m_shared_materials.Clone();
			}
			set
			{
				m_shared_materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_instanced = new bool[m_shared_materials.Length];
			}
		}

		public Material material
		{
			get
			{
				if (m_shared_materials.Length == 0)
				{
					return null;
				}
				return instance_at(0);
			}
			set
			{
				sharedMaterial = value;
				m_instanced[0] = value != null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (!try_local_bounds(out local))
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Vector3 half = local.extents;
				Transform t = transform;
				Bounds result = new Bounds(t.TransformPoint(local.center - half), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
					result.Encapsulate(t.TransformPoint(local.center + corner));
				}
				return result;
			}
		}

		// bounds in the object's own space, when known
		internal virtual bool try_local_bounds(out Bounds local)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			if (mesh != null)
			{
				local = mesh.bounds;
				return true;
			}
			local = new Bounds();
			return false;
		}

		private Material instance_at(int index)
		{
			Material shared = m_shared_materials[index];
			if (shared == null)
			{
				return null;
			}
			if (!m_instanced[index])
			{
				Material copy = new Material(shared);
				copy.name = shared.name + " (Instance)";
				m_shared_materials[index] = copy;
				m_instanced[index] = true;
			}
			return m_shared_materials[index];
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		private Sprite m_sprite;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }

		internal override bool try_local_bounds(out Bounds local)
		{
			if (m_sprite != null)
			{
				local = m_sprite.bounds;
				return true;
			}
			local = new Bounds();
			return false;
		}
	}
}
