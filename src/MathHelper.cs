/*
 * Float and vector helpers: inclusive tolerance tests, component-wise absolute value, random
 * jitter within a range drawn from RandomHelper, and a wrapped angle difference.
 */
using UnityEngine;

public static class MathHelper
{
    public static bool is_zero(float val, float epsilon = 1e-07f)
    {
        return within_inclusive(val, -epsilon, epsilon);
    }

    public static bool within_inclusive(float index, float min_var, float max_var)
    {
        return (min_var <= index) && (index <= max_var);
    }

    public static void abs(ref Vector3 vector)
    {
        vector.x = Mathf.Abs(vector.x);
        vector.y = Mathf.Abs(vector.y);
        vector.z = Mathf.Abs(vector.z);
    }

    public static void jitter(ref Vector3 vector, Vector3 range, string system_identifier = "")
    {
        abs(ref range);
        vector += new Vector3(RandomHelper.random(-range.x, range.x, system_identifier),
                              RandomHelper.random(-range.y, range.y, system_identifier),
                              RandomHelper.random(-range.z, range.z, system_identifier));
    }

    /// <summary>
    /// Signed difference from angle1 to angle2, wrapped around 360. Example: 350 to 10 gives
    /// (10-350+180)%360-180 = -340 (C# % keeps the sign), and adding 360 gives 20.
    /// </summary>
    public static float get_difference_between_angles(float angle1, float angle2)
    {
        float dif = (angle2 - angle1 + 180.0f) % 360.0f - 180.0f;
        return dif >= -180.0f ? dif : dif + 360.0f;
    }
}
