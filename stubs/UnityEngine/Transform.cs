// Engine stand-in (not Unity): Transform, the position/rotation/scale hierarchy with real TRS math (left-handed,
// Unity's conventions), children enumeration, Find by path, Rotate/RotateAround.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_local_position = Vector3.zero;
		internal Quaternion m_local_rotation = Quaternion.identity;
		internal Vector3 m_local_scale = Vector3.one;

		internal Transform()
		{
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (m_destroyed)
			{
				return;
			}
			if ((object)parent != null && parent.m_destroyed)
			{
				parent = null;
			}
			if (ReferenceEquals(parent, m_parent))
			{
				return;
			}
			for (Transform t = parent; (object)t != null; t = t.m_parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Can't set the parent of '" + name + "': it would create a loop.");
					return;
				}
			}
			GameObject go = m_game_object;
			bool to_asset = (object)parent != null && parent.m_game_object.m_is_asset;
			if (go.m_is_asset && !to_asset)
			{
				Debug.LogError("Setting the parent of a transform which resides in a Prefab is disabled to prevent data corruption (GameObject: '" + go.m_name + "').");
				return;
			}
			Vector3 world_position = Vector3.zero;
			Quaternion world_rotation = Quaternion.identity;
			Vector3 world_scale = Vector3.one;
			if (worldPositionStays)
			{
				world_position = position;
				world_rotation = rotation;
				world_scale = lossyScale;
			}
			if ((object)m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if ((object)parent != null)
			{
				parent.m_children.Add(this);
			}
			if (worldPositionStays)
			{
				m_local_position = (object)parent == null ? world_position : parent.InverseTransformPoint(world_position);
				m_local_rotation = (object)parent == null ? world_rotation : Quaternion.Inverse(parent.rotation) * world_rotation;
				if ((object)parent == null)
				{
					m_local_scale = world_scale;
				}
				else
				{
					Vector3 parent_scale = parent.lossyScale;
					m_local_scale = new Vector3(safe_divide(world_scale.x, parent_scale.x), safe_divide(world_scale.y, parent_scale.y), safe_divide(world_scale.z, parent_scale.z));
				}
			}
			if (to_asset && !go.m_is_asset)
			{
				Engine.convert_to_asset(go);
			}
			Engine.refresh_activation(go);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_children[index];
		}

		public Transform Find(string n)
		{
			if (n == null)
			{
				return null;
			}
			if (n.Length == 0)
			{
				return this;
			}
			Transform current = this;
			string[] parts = n.Split('/');
			for (int p = 0; p < parts.Length; p++)
			{
				string part = parts[p];
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				List<Transform> children = current.m_children;
				for (int i = 0; i < children.Count; i++)
				{
					Transform child = children[i];
					if (!child.m_destroyed && child.m_game_object.m_name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		sealed class Enumerator : IEnumerator
		{
			readonly Transform m_outer;
			int m_index = -1;

			internal Enumerator(Transform outer)
			{
				m_outer = outer;
			}

			public object Current
			{
				get { return m_outer.GetChild(m_index); }
			}

			public bool MoveNext()
			{
				return ++m_index < m_outer.childCount;
			}

			public void Reset()
			{
				m_index = -1;
			}
		}

		// ---- local and world TRS ----

		public Vector3 localPosition
		{
			get { return m_local_position; }
			set
			{
				m_local_position = value;
			}
		}

		public Quaternion localRotation
		{
			get { return m_local_rotation; }
			set
			{
				m_local_rotation = value;
			}
		}

		public Vector3 localScale
		{
			get { return m_local_scale; }
			set
			{
				m_local_scale = value;
			}
		}

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_local_position : m_parent.TransformPoint(m_local_position); }
			set
			{
				m_local_position = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value);
			}
		}

		public Quaternion rotation
		{
			get
			{
				Quaternion q = m_local_rotation;
				for (Transform t = m_parent; (object)t != null; t = t.m_parent)
				{
					q = t.m_local_rotation * q;
				}
				return q;
			}
			set
			{
				m_local_rotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
			}
		}

		/// <summary>
		/// Multiplies the local scales up the parent chain axis by axis and ignores every rotation.
		/// A child turned 90° about z under a parent scaled (2, 1, 1) therefore reports (2, 1, 1)
		/// here. Unity's lossyScale is read from the world rotation-and-scale matrix and gives
		/// about (1, 2, 1) for that child. The same difference carries into SetParent when
		/// worldPositionStays is true.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_local_scale;
				for (Transform t = m_parent; (object)t != null; t = t.m_parent)
				{
					s = Vector3.Scale(t.m_local_scale, s);
				}
				return s;
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_local_rotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_local_position, m_local_rotation, m_local_scale);
				return (object)m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		// ---- point/direction/vector conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_local_position + m_local_rotation * Vector3.Scale(m_local_scale, position);
			return (object)m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_parent == null ? position : m_parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_local_rotation) * (p - m_local_position);
			return divide(p, m_local_scale);
		}

		static float safe_divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		static Vector3 divide(Vector3 v, Vector3 s)
		{
			return new Vector3(safe_divide(v.x, s.x), safe_divide(v.y, s.y), safe_divide(v.z, s.z));
		}

		// ---- movement ----

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion euler_rotation = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			if (relativeTo == Space.Self)
			{
				localRotation = m_local_rotation * euler_rotation;
			}
			else
			{
				Quaternion world = rotation;
				rotation = world * (Quaternion.Inverse(world) * euler_rotation * world);
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			Vector3 world_position = position;
			position = point + q * (world_position - point);
			rotation = q * rotation;
		}
	}

	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
