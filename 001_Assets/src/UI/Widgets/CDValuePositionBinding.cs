/*
 * On every bool trigger, moves each listed Transform to its configured position, either in local
 * or in world space. The true/false value itself is not read, so both states apply the same
 * positions.
 */
using System.Diagnostics;
using UnityEngine;

public class CDValuePositionBinding : CDValueBoolBinding
{
	private enum PositionType
	{
		Local,
		Global,
	}

	[System.Serializable]
	private class PositionChangeData
	{
		public Transform Transform;

		public PositionType PositionType;
		/// <summary>
		/// Interpreted as a localPosition or a world position, depending on PositionType.
		/// </summary>
		public Vector3	   NewPosition = MathHelper.VECTOR3_ZERO;
	}

	[SerializeField] private PositionChangeData[] m_position_changes;

	[Conditional("UNITY_EDITOR")]
	private new void validity_checks()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// enabled_status is ignored: each call, whether true or false, writes NewPosition into every
	/// entry in array order.
	/// </summary>
	protected override void trigger_binding(GameObject game_object, bool enabled_status)
	{
		for (int i = 0; i < m_position_changes.Length; ++i)
		{
			var data = m_position_changes[i];

			if (data.PositionType == PositionType.Local)
			{
				data.Transform.localPosition = data.NewPosition;
			}
			else // global
			{
				data.Transform.position = data.NewPosition;
			}
		}
	}
}
