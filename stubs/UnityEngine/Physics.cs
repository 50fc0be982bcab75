// Engine stand-in (not Unity): Physics, scene queries without a solver. Raycast/RaycastAll/OverlapSphere test every
// enabled Collider on an active GameObject whose layer is in the mask (triggers included unless told otherwise) against
// its world bounds, nearest hit first. A ray that starts inside a collider does not hit it (as PhysX).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Collide = 2
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static int solverIterationCount { get; set; } = 6;
		public static bool queriesHitTriggers { get; set; } = true;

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
