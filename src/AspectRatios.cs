/*
 * Maps the current screen size to an MPTKAspectRatio value. GetAspectRatio first checks a few
 * exact pixel sizes. It then tests width divided by height against each listed portrait ratio
 * within RATIO_TOLERANCE, and only if none match does it pass the ratio to FindNearestAspectRatio,
 * which picks the closest entry in RATIOS. No state is kept, so every call reads Screen.width and
 * Screen.height afresh.
 */
using UnityEngine;

public class AspectRatios : MonoBehaviour
{
    /// <summary>
    /// A ratio matches a constant when it differs by less than this. The two closest listed ratios,
    /// 9:18.5 and 1:2, are about 0.0135 apart, which is more than twice this value, so at most one
    /// tolerance test can succeed.
    /// </summary>
    private const float RATIO_TOLERANCE = 0.0024f;

    /// <summary>
    /// Ratios are width over height, so portrait screens give values below 1; for example 1080x1920
    /// gives 0.5625, the 9:16 constant.
    /// </summary>
    private const float ASPECT_1_BY_2_RATIO = 0.5f;
    private const float ASPECT_2_BY_3_RATIO = 0.666666667f;
    private const float ASPECT_3_BY_5_RATIO = 0.6f;
    private const float ASPECT_3_BY_4_RATIO = 0.75f;
    private const float ASPECT_4_BY_5_RATIO = 0.8f;
    private const float ASPECT_9_BY_16_RATIO = 0.5625f;
    private const float ASPECT_9_BY_18_RATIO = 0.5f;
    private const float ASPECT_9_BY_18_5_RATIO = 0.4864865f;
    private const float ASPECT_9_BY_19_5_RATIO = 0.461538462f;
    private const float ASPECT_10_BY_16_RATIO = 0.625f;
    // 600/1024 = 0.5859375
    private const float ASPECT_600_BY_1024 = 0.5859375f;

    // Combine all ratios into one list so tolerance code can find the nearest one.
    private static readonly float[] RATIOS = new float[] {
        ASPECT_1_BY_2_RATIO,
        ASPECT_2_BY_3_RATIO,
        ASPECT_3_BY_4_RATIO,
        ASPECT_3_BY_5_RATIO,
        ASPECT_4_BY_5_RATIO,
        ASPECT_9_BY_16_RATIO,
        ASPECT_9_BY_18_5_RATIO,
        ASPECT_9_BY_19_5_RATIO,
        ASPECT_10_BY_16_RATIO
    };

    /// <summary>
    /// Wraps Screen.width, an int, so the nullable always holds a value and the cast back in
    /// GetAspectRatio cannot throw.
    /// </summary>
    public static float? ScreenWidth
    {
        get
        {
            return (float?)Screen.width;
        }
    }

    public static float? ScreenHeight
    {
        get
        {
            return (float?)Screen.height;
        }
    }

    public static MPTKAspectRatio GetAspectRatio()
    {
        float current_width = (float)ScreenWidth;
        float current_height = (float)ScreenHeight;
        // Without this guard a zero height would make the division produce infinity or NaN.
        // Instead an error is logged and 240x320 is substituted, which the exact-size check below
        // then returns as a_240_x_320.
        if (Mathf.Approximately(current_height, 0.0f))
        {
            Debug.LogError("current_height is 0.0f :(");

            current_width = 240.0f;
            current_height = 320.0f;
        }

        float calculated_aspect_ratio = current_width / current_height;

        // Exact pixel sizes are tested before any ratio, so these resolutions get their own values
        // even when their ratio lies near a listed one.
        if (current_width == 600 && current_height == 1024)
            return MPTKAspectRatio.a_600_x_1024;
        if (current_width == 240 && current_height == 320)
            return MPTKAspectRatio.a_240_x_320;
        if (current_width == 800 && current_height == 1232)
            return MPTKAspectRatio.a_800_x_1232;
        if (current_width == 720 && current_height == 1184)
            return MPTKAspectRatio.a_600_x_1024;

        // Example: 1080x2340 gives 0.461538, within tolerance of 9:19.5, so that test returns
        // a_9_x_19_5.
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_1_BY_2_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_1_x_2;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_2_BY_3_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_2_x_3;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_3_BY_4_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_3_x_4;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_3_BY_5_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_3_x_5;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_4_BY_5_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_4_x_5;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_9_BY_16_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_9_x_16;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_9_BY_18_5_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_9_x_18_5;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_9_BY_19_5_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_9_x_19_5;
        if ((Mathf.Abs(calculated_aspect_ratio - ASPECT_10_BY_16_RATIO)) < RATIO_TOLERANCE)
            return MPTKAspectRatio.a_10_x_16;

        // Reached only when the ratio is outside every tolerance window; for example 1440x3200
        // gives 0.45, which matches nothing here.
        return FindNearestAspectRatio(calculated_aspect_ratio);
    }

    /// <summary>
    /// Linear scan over RATIOS keeping the smallest absolute difference. For 0.45, 9:19.5 differs
    /// by about 0.0115 and 9:18.5 by about 0.0365, so a_9_x_19_5 is returned.
    /// </summary>
    private static MPTKAspectRatio FindNearestAspectRatio(float calculated_aspect_ratio)
    {
        // closest starts at a value that is not in RATIOS. If no difference compares below
        // float.MaxValue, as happens with a NaN ratio, the chain below falls through to
        // AspectOthers.
        float closest = float.MinValue;
        float minDifference = float.MaxValue;

        for (int i = 0; i < RATIOS.Length; i++)
        {
            float difference = Mathf.Abs(calculated_aspect_ratio - RATIOS[i]);
            // The strict comparison means that on an exact tie the entry earlier in RATIOS wins.
            if (difference < minDifference)
            {
                closest = RATIOS[i];
                minDifference = difference;
            }
        }

        // Exact float equality works here because closest was copied directly from RATIOS, which
        // holds these same constants.
        if (closest == ASPECT_1_BY_2_RATIO)
            return MPTKAspectRatio.a_1_x_2;
        if (closest == ASPECT_2_BY_3_RATIO)
            return MPTKAspectRatio.a_2_x_3;
        if (closest == ASPECT_3_BY_4_RATIO)
            return MPTKAspectRatio.a_3_x_4;
        if (closest == ASPECT_3_BY_5_RATIO)
            return MPTKAspectRatio.a_3_x_5;
        if (closest == ASPECT_4_BY_5_RATIO)
            return MPTKAspectRatio.a_4_x_5;
        if (closest == ASPECT_9_BY_16_RATIO)
            return MPTKAspectRatio.a_9_x_16;
        if (closest == ASPECT_9_BY_18_5_RATIO)
            return MPTKAspectRatio.a_9_x_18_5;
        if (closest == ASPECT_9_BY_19_5_RATIO)
            return MPTKAspectRatio.a_9_x_19_5;
        if (closest == ASPECT_10_BY_16_RATIO)
            return MPTKAspectRatio.a_10_x_16;

        return MPTKAspectRatio.AspectOthers;
    }
}
