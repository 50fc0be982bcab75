/*
 * Picks a Vector2 or float override. The first entry whose platform equals Platforms.platform
 * wins. Failing that, except on iOS and iPad, the first entry whose aspect ratio equals
 * AspectRatios.GetAspectRatio() wins. Otherwise the caller's default is returned. A null array
 * simply skips its stage.
 */
using UnityEngine;

public static class PlatformValue
{
	public static Vector2 get_platform_vector2(PlatformSpecificValueVector2[] platform_specific_array, AspectSpecificValueVector2[] aspect_specific_array, Vector2 default_value)
	{
		if (platform_specific_array != null)
		{
			for (int i = 0; i < platform_specific_array.Length; ++i)
			{
				if (platform_specific_array[i].m_Platform == Platforms.platform)
				{
						return platform_specific_array[i].m_value;
				}
			}
		}
		
		// On iOS and iPad the aspect table is ignored, so those devices get default_value whenever
		// they have no platform entry.
		if (aspect_specific_array != null && Platforms.platform != Platform.iPad && Platforms.platform != Platform.iOS)
		{
			for (int i = 0; i < aspect_specific_array.Length; ++i)
			{
				if (aspect_specific_array[i].m_aspect_ratio == AspectRatios.GetAspectRatio())
				{
						return aspect_specific_array[i].m_value;
				}
			}
		}
		
		return default_value;
	}

	/// <summary>
	/// Same lookup order as get_platform_vector2, for floats.
	/// </summary>
	public static float get_platform_float(PlatformSpecificValueFloat[] platform_specific_array, AspectSpecificValueFloat[] aspect_specific_array, float default_value)
	{
		if (platform_specific_array != null)
		{
			for (int i = 0; i < platform_specific_array.Length; ++i)
			{
				if (platform_specific_array[i].m_Platform == Platforms.platform)
				{
					return platform_specific_array[i].m_value;
				}
			}
		}

		if (aspect_specific_array != null && Platforms.platform != Platform.iPad && Platforms.platform != Platform.iOS)
		{
			for (int i = 0; i < aspect_specific_array.Length; ++i)
			{
				if (aspect_specific_array[i].m_aspect_ratio == AspectRatios.GetAspectRatio())
				{
					return aspect_specific_array[i].m_value;
				}
			}
		}

		return default_value;
	}
}
