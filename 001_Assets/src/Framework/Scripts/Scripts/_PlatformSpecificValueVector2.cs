using System;
using UnityEngine;

/// <summary>
/// One platform override for get_platform_vector2. The first entry matching the platform wins.
/// </summary>
[System.Serializable]
public class PlatformSpecificValueVector2
{
	[SerializeField] public Platform m_Platform = Platform.iOS;
	[SerializeField] public Vector2 m_value	    = MathHelper.VECTOR2_ZERO; // (x == width, y == height == (width * aspect_ratio));
}
