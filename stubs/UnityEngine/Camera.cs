// Engine stand-in (not Unity): Camera, no rendering; a consistent projection from the camera's transform.
//
// Projection (position and rotation of the camera's transform; its scale is ignored, as Unity's view is):
//   local = Inverse(rotation) * (world - position)     (the camera looks along its local +z, y is up)
//   perspective:  half_height = local.z * tan(60 / 2 degrees)       orthographic: half_height = orthographicSize
//   (the field of view stays Unity's default 60 degrees: nothing here changes it)
//   half_width = half_height * aspect
//   screen.x = pixelRect.x + (local.x / half_width + 1) / 2 * pixelRect.width
//   screen.y = pixelRect.y + (local.y / half_height + 1) / 2 * pixelRect.height   (origin bottom-left, as Unity)
//   screen.z = local.z (distance in front of the camera)
// ScreenToWorldPoint inverts this with z = distance; ScreenPointToRay starts on the near plane and goes away from the
// camera (perspective: from the camera's position through the point; orthographic: along the camera's forward), so
// ScreenPointToRay(WorldToScreenPoint(p)) passes through p. pixelRect = the viewport (default 0,0,1,1) * Screen size.
// Camera.main = the first enabled camera on an active GameObject tagged "MainCamera" (highest depth first).
// Host-facing: Camera.screen_point_of(target, out screen_point, out camera) finds where a touch reaches an object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3,
	}

	public sealed class Camera : Behaviour
	{
		private float m_depth;
		private int m_culling_mask = -1;
		private bool m_orthographic;
		private float m_orthographic_size = 5f;
		private float m_field_of_view = 60f;
		private float m_near_clip_plane = 0.3f;
		private float m_far_clip_plane = 1000f;
		private float m_aspect = -1f;
		private Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		private CameraClearFlags m_clear_flags = CameraClearFlags.Skybox;

		public float depth { get { return m_depth; } set { m_depth = value; } }
		public int cullingMask { get { return m_culling_mask; } set { m_culling_mask = value; } }
		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographic_size; } set { m_orthographic_size = value; } }
		public float nearClipPlane { get { return m_near_clip_plane; } set { m_near_clip_plane = value; } }
		public float farClipPlane { get { return m_far_clip_plane; } set { m_far_clip_plane = value; } }
		public CameraClearFlags clearFlags { get { return m_clear_flags; } set { m_clear_flags = value; } }

		public float aspect
		{
			get
			{
				if (m_aspect > 0f)
				{
					return m_aspect;
				}
				Rect pixels = pixelRect;
				return pixels.height > 0f ? pixels.width / pixels.height : 1f;
			}
			set
			{
				m_aspect = value;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = Screen.width;
				float h = Screen.height;
				return new Rect(m_rect.x * w, m_rect.y * h, m_rect.width * w, m_rect.height * h);
			}
			set
			{
				float w = Screen.width;
				float h = Screen.height;
				if (w > 0f && h > 0f)
				{
					m_rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
				}
			}
		}

		public int pixelWidth { get { return (int)Math.Round(pixelRect.width); } }
		public int pixelHeight { get { return (int)Math.Round(pixelRect.height); } }

		public static Camera main
		{
			get
			{
				foreach (Camera camera in enabled_cameras())
				{
					if (camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras { get { return enabled_cameras().ToArray(); } }

		// the cameras that render: enabled, on an active GameObject; highest depth first (stable)
		private static List<Camera> enabled_cameras()
		{
			List<Camera> result = new List<Camera>();
			Object[] found = Object.FindObjectsOfType(typeof(Camera));
			if (found != null)
			{
				foreach (Object item in found)
				{
					Camera camera = item as Camera;
					if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy)
					{
						result.Add(camera);
					}
				}
			}
			List<Camera> sorted = new List<Camera>(result);
			sorted.Sort(delegate (Camera a, Camera b)
			{
				int by_depth = b.m_depth.CompareTo(a.m_depth);
				return by_depth != 0 ? by_depth : result.IndexOf(a).CompareTo(result.IndexOf(b));
			});
			return sorted;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return ViewportToScreenPoint(viewport);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half_height = half_height_at(local.z);
			float half_width = half_height * aspect;
			float nx = half_width != 0f ? local.x / half_width : 0f;
			float ny = half_height != 0f ? local.y / half_height : 0f;
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float half_height = half_height_at(position.z);
			float half_width = half_height * aspect;
			Vector3 local = new Vector3((position.x * 2f - 1f) * half_width, (position.y * 2f - 1f) * half_height, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			float vx = pixels.width != 0f ? (position.x - pixels.x) / pixels.width : 0f;
			float vy = pixels.height != 0f ? (position.y - pixels.y) / pixels.height : 0f;
			return new Vector3(vx, vy, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		public Ray ScreenPointToRay(Vector2 position)
		{
			return ScreenPointToRay(new Vector3(position.x, position.y, 0f));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_near_clip_plane));
			Vector3 direction;
			if (m_orthographic)
			{
				direction = transform.rotation * Vector3.forward;
			}
			else
			{
				direction = origin - transform.position;
				if (direction.sqrMagnitude < 1E-12f)
				{
					direction = transform.rotation * Vector3.forward;
				}
			}
			return new Ray(origin, direction);
		}

		/// <summary>Host-facing: a screen point where a touch reaches `target`. The camera is the highest-depth enabled camera
		/// whose cullingMask has the target's layer. With colliders on the target (or below it), the point is the first of
		/// the colliders' bounds center and a 5x5 grid over them whose ray (Physics.Raycast with the camera's cullingMask)
		/// hits one of them first; true then. Without colliders: the renderer bounds' center or the position, true.
		/// False (with the center's projection) when no camera sees the layer, or something else covers every sample.</summary>
		public static bool screen_point_of(GameObject target, out Vector3 screen_point, out Camera camera)
		{
			screen_point = Vector3.zero;
			camera = null;
			if (target == null)
			{
				return false;
			}
			int layer_bit = 1 << target.layer;
			foreach (Camera candidate in enabled_cameras())
			{
				if ((candidate.m_culling_mask & layer_bit) != 0)
				{
					camera = candidate;
					break;
				}
			}
			List<Collider> colliders = new List<Collider>();
			foreach (Collider collider in target.GetComponentsInChildren<Collider>())
			{
				if (collider.is_live())
				{
					colliders.Add(collider);
				}
			}
			Vector3 center = target.transform.position;
			if (colliders.Count > 0)
			{
				center = colliders[0].bounds.center;
			}
			else
			{
				Renderer renderer = target.GetComponentInChildren<Renderer>();
				if (renderer != null)
				{
					center = renderer.bounds.center;
				}
			}
			if (camera == null)
			{
				return false;
			}
			screen_point = camera.WorldToScreenPoint(center);
			screen_point.z = 0f;
			if (colliders.Count == 0)
			{
				return true;
			}
			foreach (Collider collider in colliders)
			{
				Bounds box = collider.bounds;
				List<Vector3> samples = new List<Vector3>();
				samples.Add(box.center);
				for (int i = 0; i < 5; i++)
				{
					for (int j = 0; j < 5; j++)
					{
						for (int k = 0; k < 3; k++)
						{
							samples.Add(box.min + Vector3.Scale(box.size, new Vector3((i + 0.5f) / 5f, (j + 0.5f) / 5f, k / 2f)));
						}
					}
				}
				foreach (Vector3 sample in samples)
				{
					Vector3 point = camera.WorldToScreenPoint(sample);
					if (point.z <= 0f && !camera.m_orthographic)
					{
						continue;
					}
					RaycastHit hit;
					if (Physics.Raycast(camera.ScreenPointToRay(point), out hit, float.PositiveInfinity, camera.m_culling_mask) && colliders.Contains(hit.collider))
					{
						screen_point = new Vector3(point.x, point.y, 0f);
						return true;
					}
				}
			}
			return false;
		}

		// half the view height at a distance in front of the camera
		private float half_height_at(float distance)
		{
			if (m_orthographic)
			{
				return m_orthographic_size;
			}
			return distance * (float)Math.Tan(m_field_of_view * Mathf.Deg2Rad * 0.5f);
		}
	}
}
