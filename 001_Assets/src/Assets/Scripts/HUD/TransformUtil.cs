/*
 * Sets or shifts one axis of a Transform's local position, keeping the other two axes unchanged.
 */
using UnityEngine;

/// <summary> Local-position helpers for a Transform (also usable as extension methods). </summary>
public static class TransformUtil
{
	public static void set_x_pos(this Transform transform, float x)
	{
		// localPosition returns a Vector3 struct copy, so the copy is edited and then assigned
		// back to the transform.
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void set_y_pos(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	public static void translate_x(this Transform transform, float delta_x)
	{
		Vector3 position = transform.localPosition;
		position.x += delta_x;
		transform.localPosition = position;
	}
}
