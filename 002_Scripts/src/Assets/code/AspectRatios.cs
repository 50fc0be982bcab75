using UnityEngine;

/// <summary>
/// Different aspect ratios (in sequential order):
/// 3:4
/// 4:5
/// 9:16
/// 10:16
/// 2:3
/// 3:5
/// </summary>
public class AspectRatios : MonoBehaviour
{
    /// <summary>
    /// This is the half-width of each match window. Neighbouring windows overlap (10:16 and 3:5 are
    /// only 0.025 apart), so the order of the checks below decides which ratio wins.
    /// </summary>
    private const float RATIO_TOLERANCE = 0.024f;
    private const float ASPECT_3_BY_4_RATIO = 0.75f;
    private const float ASPECT_4_BY_5_RATIO = 0.8f;
    private const float ASPECT_9_BY_16_RATIO = 0.5625f;
    private const float ASPECT_10_BY_16_RATIO = 0.625f;
    private const float ASPECT_2_BY_3_RATIO = 0.6666667f;
    private const float ASPECT_3_BY_5_RATIO = 0.6f;
    private readonly static float[] RATIOS = new float[] {ASPECT_3_BY_4_RATIO, ASPECT_4_BY_5_RATIO, ASPECT_9_BY_16_RATIO, ASPECT_10_BY_16_RATIO, ASPECT_2_BY_3_RATIO, ASPECT_3_BY_5_RATIO };
    private const float ASPECT_600_BY_1024 = 0.5859375f;

    public static MPTKAspectRatio GetAspectRatio()
    {
        float f_current_width = Screen.width;
        float f_current_height = Screen.height;

        // A zero height would make the division produce infinity or NaN. The fallback to 240x320
        // then matches the exact 240x320 case below.
        if(Mathf.Approximately(f_current_height, 0.0f))
        {
            Debug.LogError("current_height is 0.0f :(");
            f_current_width = 240.0f;
            f_current_height = 320.0f;
        }

        float ratio = f_current_width / f_current_height;

        // Exact resolutions are tested before the ratio bands so they win over a band. For
        // example, 600/1024 = 0.586 is also within 0.024 of 9:16 (0.5625).
        if (f_current_width == 600 && f_current_height == 1024)
        {
            // Tablet
            return MPTKAspectRatio.a_600_x_1024;
        }
        else if (f_current_width == 240 && f_current_height == 320)
        {
            return MPTKAspectRatio.a_240_x_320;
        }
        else if (f_current_width == 800 && f_current_height == 1232)
        {
            return MPTKAspectRatio.a_800_x_1232;
        }
        else if(f_current_width == 720 && f_current_height == 1184)
        {
            // Special case: this resolution is explicitly mapped to the 600x1024 aspect ratio.
            return MPTKAspectRatio.a_600_x_1024;
        }
        else if (Mathf.Abs(ratio - ASPECT_3_BY_4_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_3_x_4;
        }
        else if (Mathf.Abs(ratio - ASPECT_4_BY_5_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_4_x_5;
        }
        else if (Mathf.Abs(ratio - ASPECT_9_BY_16_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_9_x_16;
        }
        else if (Mathf.Abs(ratio - ASPECT_10_BY_16_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_10_x_16;
        }
        else if (Mathf.Abs(ratio - ASPECT_2_BY_3_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_2_x_3;
        }
        else if (Mathf.Abs(ratio - ASPECT_3_BY_5_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_3_x_5;
        }

        // Reached only when no band matched, so the ratio is at least 0.024 away from every entry
        // in RATIOS.
        return FindNearestAspectRatio(ratio);
    }

    /// <summary>
    /// We have a set of predefined aspect rations; however, we should try and find the
    /// nearest aspect ratio for the user's device if it isn't already defined.  This
    /// function will search the RATIOS array and find the closest match; this allows
    /// us to ensure that the device behaves as closely to how we expect as possible
    /// should the user have a differently shaped device.
    /// </summary>
    /// <param name="calculated_aspect_ratio"> The calculated aspect ratio for the user's
    /// device </param>
    /// <returns> The ratio from RATIOS that is the closest to the calculated_aspect_ratio
    /// provided or MPTKAspectRatio.AspectOthers if the RATIOS array is empty. </returns>
    private static MPTKAspectRatio FindNearestAspectRatio(float calculated_aspect_ratio)
    {
        // Strict < keeps the earlier entry on a tie. AspectOthers is returned only if RATIOS is
        // empty or the input is NaN, because NaN never compares smaller.
        float nearest_ratio = float.MinValue;
        float smallest_difference = float.MaxValue;
        for (int i = 0; i < RATIOS.Length; i++)
        {
            float difference = Mathf.Abs(calculated_aspect_ratio - RATIOS[i]);
            if (difference < smallest_difference)
            {
                nearest_ratio = RATIOS[i];
                smallest_difference = difference;
            }
        }

        // Exact float equality holds here because nearest_ratio was copied from the same constants
        // it is compared with.
        if (nearest_ratio == ASPECT_3_BY_4_RATIO)
        {
            return MPTKAspectRatio.a_3_x_4;
        }
        else if (nearest_ratio == ASPECT_4_BY_5_RATIO)
        {
            return MPTKAspectRatio.a_4_x_5;
        }
        else if (nearest_ratio == ASPECT_9_BY_16_RATIO)
        {
            return MPTKAspectRatio.a_9_x_16;
        }
        else if (nearest_ratio == ASPECT_10_BY_16_RATIO)
        {
            return MPTKAspectRatio.a_10_x_16;
        }
        else if (nearest_ratio == ASPECT_2_BY_3_RATIO)
        {
            return MPTKAspectRatio.a_2_x_3;
        }
        else if (nearest_ratio == ASPECT_3_BY_5_RATIO)
        {
            return MPTKAspectRatio.a_3_x_5;
        }
        return MPTKAspectRatio.AspectOthers;
    }
}
