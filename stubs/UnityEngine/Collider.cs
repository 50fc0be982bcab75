// Engine stand-in (not Unity): Collider and its shapes (BoxCollider, MeshCollider).
// No solver: a collider has world bounds from its shape and transform, used by Physics.Raycast/OverlapSphere.
// Trigger messages are sent by the host, not computed here.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_enabled = true;
		private bool m_is_trigger;
		private PhysicMaterial m_shared_material;
		private bool m_material_is_instance;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_is_trigger; } set { m_is_trigger = value; } }

		public PhysicMaterial sharedMaterial
		{
			get
			{
				return m_shared_material;
			}
			set
			{
				m_shared_material = value;
				m_material_is_instance = false;
			}
		}

		// this collider's own copy of its material (made on first use, as Unity does)
		public PhysicMaterial material
		{
			get
			{
				if (!m_material_is_instance || m_shared_material == null)
				{
					PhysicMaterial copy = m_shared_material != null ? new PhysicMaterial(m_shared_material) : new PhysicMaterial();
					copy.name = (m_shared_material != null ? m_shared_material.name : "Default") + " (Instance)";
					m_shared_material = copy;
					m_material_is_instance = true;
				}
				return m_shared_material;
			}
			set
			{
				m_shared_material = value;
				m_material_is_instance = value != null;
			}
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				Transform current = transform;
				while (current != null)
				{
					Rigidbody body = current.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
					current = current.parent;
				}
				return null;
			}
		}

		// world-space bounds; empty (zero size at the origin) when disabled or inactive, as Unity's
		public Bounds bounds
		{
			get
			{
				if (!is_live())
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Bounds result;
				if (!try_world_bounds(out result))
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return result;
			}
		}

		// enabled and on an active GameObject
		internal bool is_live()
		{
			return m_enabled && this != null && gameObject.activeInHierarchy;
		}

		// world bounds of the shape; false when the shape has none (a MeshCollider without mesh)
		internal virtual bool try_world_bounds(out Bounds result)
		{
			result = new Bounds(transform.position, Vector3.zero);
			return true;
		}

		// the shape's nearest entry point along the ray within max_distance; a ray starting inside misses (as PhysX)
		internal virtual bool raycast_shape(Ray ray, float max_distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds box;
			if (!try_world_bounds(out box))
			{
				return false;
			}
			float distance;
			if (!box.intersect_ray(ray, out distance))
			{
				return false;
			}
			if (distance < 0f || distance > max_distance)
			{
				return false;
			}
			hit = new RaycastHit(this, ray.GetPoint(distance), distance);
			return true;
		}

		// whether the shape reaches within radius of a point (OverlapSphere)
		internal virtual bool overlaps_sphere(Vector3 position, float radius)
		{
			Bounds box;
			if (!try_world_bounds(out box))
			{
				return false;
			}
			return box.SqrDistance(position) <= radius * radius;
		}

		// world AABB of a local box (center, size) under this collider's transform
		internal Bounds local_box_to_world(Vector3 local_center, Vector3 local_size)
		{
			Vector3 half = local_size * 0.5f;
			Transform t = transform;
			Vector3 first = t.TransformPoint(local_center - half);
			Bounds result = new Bounds(first, Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
				result.Encapsulate(t.TransformPoint(local_center + corner));
			}
			return result;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_center = Vector3.zero;
		private Vector3 m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }

		internal override bool try_world_bounds(out Bounds result)
		{
			result = local_box_to_world(m_center, m_size);
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		private Mesh m_shared_mesh;

		public Mesh sharedMesh { get { return m_shared_mesh; } set { m_shared_mesh = value; } }

		internal override bool try_world_bounds(out Bounds result)
		{
			if (m_shared_mesh == null)
			{
				result = new Bounds(transform.position, Vector3.zero);
				return false;
			}
			Bounds local = m_shared_mesh.bounds;
			result = local_box_to_world(local.center, local.size);
			return true;
		}
	}
}
