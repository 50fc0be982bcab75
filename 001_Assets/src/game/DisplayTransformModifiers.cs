using UnityEngine;

/// <summary>
/// Offset, rotation and scale an object gets when an instance of it is shown as a display object in the UI
/// (ValueDisplayObjectBinding, RotatingObject) instead of on the board.
/// </summary>
public class DisplayTransformModifiers : MonoBehaviour
{
	[SerializeField] private Vector3 m_position_offset = Vector3.zero;
	[SerializeField] private Vector3 m_rotation_euler = Vector3.zero;
	[SerializeField] private Vector3 m_scale_multiplier = Vector3.one;

	public void apply_transform_modifiers()
	{
		Transform cached_transform = transform;
		cached_transform.localPosition = cached_transform.localPosition + m_position_offset;
		cached_transform.localRotation = Quaternion.Euler(m_rotation_euler) * cached_transform.localRotation;
		cached_transform.localScale = Vector3.Scale(cached_transform.localScale, m_scale_multiplier);
	}
}
