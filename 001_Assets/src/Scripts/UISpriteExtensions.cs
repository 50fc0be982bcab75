using UnityEngine;

/// <summary> Extension methods on NGUI's UISprite. </summary>
public static class UISpriteExtensions
{
	/// <summary> The centre of the sprite's rectangle in its own local space (the pivot is the origin). </summary>
	public static Vector3 local_center(this UISprite sprite)
	{
		Vector2 pivot_offset = sprite.pivotOffset;
		return new Vector3((0.5f - pivot_offset.x) * sprite.width, (0.5f - pivot_offset.y) * sprite.height, 0.0f);
	}
}
