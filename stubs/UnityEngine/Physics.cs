// Engine stand-in (not Unity): Physics, scene queries without a solver. Raycast/RaycastAll/OverlapSphere test every
// enabled Collider on an active GameObject whose layer is in the mask (triggers included unless told otherwise) against
// its world bounds (spheres exactly), nearest hit first. A ray that starts inside a collider does not hit it (as PhysX).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		private static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);
		private static readonly bool[,] s_ignored_layer_pairs = new bool[32, 32];
		private static readonly HashSet<long> s_ignored_collider_pairs = new HashSet<long>();

		public static Vector3 gravity { get { return s_gravity; } set { s_gravity = value; } }
		public static int solverIterationCount { get; set; } = 6;
		public static int solverVelocityIterationCount { get; set; } = 1;
		public static int defaultSolverIterations { get { return solverIterationCount; } set { solverIterationCount = value; } }
		public static int defaultSolverVelocityIterations { get { return solverVelocityIterationCount; } set { solverVelocityIterationCount = value; } }
		public static float bounceThreshold { get; set; } = 2f;
		public static float sleepThreshold { get; set; } = 0.005f;
		public static float defaultContactOffset { get; set; } = 0.01f;
		public static bool queriesHitTriggers { get; set; } = true;
		public static bool queriesHitBackfaces { get; set; }
		public static bool autoSimulation { get; set; } = true;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in live_colliders(layerMask, queryTriggerInteraction))
			{
				RaycastHit hit;
				if (collider.raycast_shape(ray, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in live_colliders(layerMask, queryTriggerInteraction))
			{
				RaycastHit hit;
				if (collider.raycast_shape(ray, maxDistance, out hit))
				{
					hits.Add(hit);
				}
			}
			hits.Sort(delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
		}

		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
			int count = Math.Min(hits.Length, results.Length);
			Array.Copy(hits, results, count);
			return count;
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 delta = end - start;
			return Raycast(new Ray(start, delta), out hitInfo, delta.magnitude, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider collider in live_colliders(layerMask, queryTriggerInteraction))
			{
				if (collider.overlaps_sphere(position, radius))
				{
					result.Add(collider);
				}
			}
			return result.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null)
			{
				return;
			}
			long key = pair_key(collider1.GetInstanceID(), collider2.GetInstanceID());
			if (ignore)
			{
				s_ignored_collider_pairs.Add(key);
			}
			else
			{
				s_ignored_collider_pairs.Remove(key);
			}
		}

		// whether IgnoreCollision was set for the pair (for the host's collision decisions)
		public static bool is_collision_ignored(Collider collider1, Collider collider2)
		{
			if (collider1 == null || collider2 == null)
			{
				return false;
			}
			if (GetIgnoreLayerCollision(collider1.gameObject.layer, collider2.gameObject.layer))
			{
				return true;
			}
			return s_ignored_collider_pairs.Contains(pair_key(collider1.GetInstanceID(), collider2.GetInstanceID()));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (layer1 < 0 || layer1 >= 32 || layer2 < 0 || layer2 >= 32)
			{
				return;
			}
			s_ignored_layer_pairs[layer1, layer2] = ignore;
			s_ignored_layer_pairs[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			if (layer1 < 0 || layer1 >= 32 || layer2 < 0 || layer2 >= 32)
			{
				return false;
			}
			return s_ignored_layer_pairs[layer1, layer2];
		}

		public static void Simulate(float step)
		{
		}

		public static void SyncTransforms()
		{
		}

		private static long pair_key(int a, int b)
		{
			if (a > b)
			{
				int swap = a;
				a = b;
				b = swap;
			}
			return ((long)a << 32) | (uint)b;
		}

		// every enabled collider on an active GameObject in the scene whose layer is in the mask
		private static List<Collider> live_colliders(int layer_mask, QueryTriggerInteraction query)
		{
			bool hit_triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			List<Collider> result = new List<Collider>();
			Object[] found = Object.FindObjectsOfType(typeof(Collider));
			if (found == null)
			{
				return result;
			}
			foreach (Object item in found)
			{
				Collider collider = item as Collider;
				if (collider == null || !collider.is_live())
				{
					continue;
				}
				if (collider.isTrigger && !hit_triggers)
				{
					continue;
				}
				int layer = collider.gameObject.layer;
				if (layer < 0 || layer >= 32 || (layer_mask & (1 << layer)) == 0)
				{
					continue;
				}
				result.Add(collider);
			}
			return result;
		}
	}
}
