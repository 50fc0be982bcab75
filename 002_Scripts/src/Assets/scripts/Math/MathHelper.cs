/*
 * Stateless math helpers for Unity code. They provide cached vector and quaternion constants,
 * range tests, wrapping and angle normalization, and English ordinals. They also test rectangle
 * and circle overlap, draw biased random values, set and read bits, round to integer multiples and
 * align DateTime values to a clock time. Vector2 extensions rotate, reflect and snap vectors to an
 * axis. Only readonly constants are shared, and GameHelper's reset_locals reads VECTOR3_ZERO,
 * VECTOR3_ONE and QUATERNION_IDENTITY.
 */
using System;
using UnityEngine;

// not a monobehaviour
public static class MathHelper
{
    private const float SECONDS_PER_MINUTE = 60.0f;
    private const float SECONDS_PER_HOUR = 3600.0f;
    private const float FLOAT_EPSILON = 0.0000001f;
    public static readonly Vector2 VECTOR2_ZERO = Vector2.zero;
    public static readonly Vector2 VECTOR2_ONE = Vector2.one;
    public static readonly Vector2 VECTOR2_UP = Vector2.up;
    public static readonly Vector2 VECTOR2_DOWN = -Vector2.up;
    public static readonly Vector2 VECTOR2_LEFT = -Vector2.right;
    public static readonly Vector2 VECTOR2_RIGHT = Vector2.right;
    public static readonly Vector3 VECTOR3_ZERO = Vector3.zero;
    public static readonly Vector3 VECTOR3_ONE = Vector3.one;
    public static readonly Vector3 VECTOR3_UP = Vector3.up;
    public static readonly Vector3 VECTOR3_DOWN = Vector3.down;
    public static readonly Vector3 VECTOR3_LEFT = Vector3.left;
    public static readonly Vector3 VECTOR3_RIGHT = Vector3.right;
    public static readonly Vector3 VECTOR3_FORWARD = Vector3.forward;
    public static readonly Vector3 VECTOR3_BACK = Vector3.back;
    public static readonly Quaternion QUATERNION_IDENTITY = Quaternion.identity;

    #region int
    public static float wrap(float value, float min, float max)
    {
        // For a range of 0 to 360, -10 becomes 360 - 10 = 350 and 370 becomes 0 + 10 = 10. A value
        // exactly at max maps to min.
        if (value < min)
        {
            return max - (min - value) % (max - min);
        }

        return min + (value - min) % (max - min);
    }

    // inclusive min, exclusive max
    public static bool within(int index, int min_var, int max_var)
    {
        return (index >= min_var && index < max_var);
    }

    public static bool within(float index, float min_var, float max_var)
    {
        return (index >= min_var && index < max_var);
    }

    public static bool within_inclusive(this int index, int min_var, int max_var)
    {
        return (index >= min_var && index <= max_var);
    }

    public static bool within_inclusive(float index, float min_var, float max_var)
    {
        return (index >= min_var && index <= max_var);
    }

    public static Vector3 comp_mult(Vector3 left, Vector3 right)
    {
        return new Vector3(left.x * right.x, left.y * right.y, left.z * right.z);
    }

    public static float compute_percent(float current_value, float current_max)
    {
        // A zero or negative max gives 0; otherwise, 50 of 200 gives 0.25.
        return (current_max > 0.0f) ? (current_value / current_max) : (0.0f);
    }

    public static float hours_to_seconds(float hours)
    {
        return (hours * SECONDS_PER_HOUR);
    }

    public static float minutes_to_seconds(float minutes)
    {
        return (minutes * SECONDS_PER_MINUTE);
    }

    // format an int into an english ordinal, 1 -> 1st, 2 -> 2nd, etc.
    public static string make_ordinal(int val)
    {
        // Examine the last 2 digits, 11 through 20 always use th.
        int last_digits = val % 100;
        // Values 11 to 20 keep last_digits above 3, so they fall to "th". For example, 112 gives
        // "112th", while 23 becomes 3 and gives "23rd".
        if (last_digits > 20)
            last_digits = last_digits % 10;

        switch (last_digits)
        {
            case 1:
                return val + "st";
            case 2:
                return val + "nd";
            case 3:
                return val + "rd";
            default:
                return val + "th";
        }
    }

    public static bool aabb_intersection(Rect A, Rect B)
    {
        float[] T = { A.width * 0.5f, A.height * 0.5f };
        float[] O = { B.width * 0.5f, B.height * 0.5f };
        // Rect x and y are the min corner, so adding half extents compares centres. Overlap needs
        // the centre distance per axis to be strictly below the summed half sizes. For example,
        // (0,0,2,2) and (2,0,2,2) give |0-2+1-1| = 2, which is not below 2, so edges that only
        // touch do not count.
        return (System.Math.Abs(A.x - B.x + (T[0] - O[0])) < (T[0] + O[0])) && (System.Math.Abs(A.y - B.y + (T[1] - O[1])) < (T[1] + O[1]));
    }

    public static float random_biased_lerp(float from, float to, bool bias_towards_front)
    {
        float rand = UnityEngine.Random.value;

        // Squaring a uniform value skews it toward 0; for example, 0.5 becomes 0.25. The result
        // therefore clusters near "from", or near "to" after the flip below.
        rand *= rand;

        if (!bias_towards_front)
            rand = 1.0f - rand;

        return Mathf.Lerp(from, to, rand);
    }

    public static float convert_360_degrees_to_180_degrees(float in_angle)
    {
        float temp_angle = in_angle % 360.0f;

        // The % operator keeps the sign of the input, so 270 becomes -90, and a negative input
        // below 180 is returned unchanged.
        return (temp_angle < 180.0f) ? (temp_angle) : (temp_angle - 360.0f);
    }

    public static float get_difference_between_angles(float angle1, float angle2)
    {
        // Gives the signed shortest turn from angle1 to angle2. For 350 to 10: (10-350+180) % 360
        // = -160, minus 180 gives -340, and adding 360 gives 20.
        float difference = (angle2 - angle1 + 180.0f) % 360.0f - 180.0f;

        return (difference < -180.0f) ? (difference + 360.0f) : (difference);
    }

    public static bool is_point_in_circle(float x1, float y1, float x2, float y2, float r)
    {
        float x = x1 - x2;
        float y = y1 - y2;

        // Compares squared distances to avoid a square root, and points on the edge count as
        // outside.
        return (x * x + y * y < r * r);
    }
    #endregion
    #region bitwise
    public static uint bitwise_value_set(uint value, int index, bool on_off)
    {
        if (on_off)
            value |= (uint)(1 << (index & 31));
        else
            value &= (uint)~(1 << (index & 31));

        return value;
    }

    public static bool bitwise_value_get(uint value, int index)
    {
        return (value & (1 << index)) != 0;
    }
    #endregion
    #region float
    public static bool is_zero(float val, float epsilon = FLOAT_EPSILON)
    {
        // Both ends are inclusive, so exactly ±epsilon counts as zero.
        return within_inclusive(val, -epsilon, epsilon);
    }
    #endregion
    #region Vector/Quat
    public static bool is_nan(this Vector3 vect)
    {
        return (float.IsNaN(vect.x) || float.IsNaN(vect.y) || float.IsNaN(vect.z));
    }

    public static bool is_nan(this Quaternion quat)
    {
        return (float.IsNaN(quat.w) || float.IsNaN(quat.x) || float.IsNaN(quat.y) || float.IsNaN(quat.z));
    }

    public static bool approximately(this Vector2 a, Vector2 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
    }

    public static bool approximately(this Vector3 a, Vector3 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
    }

    public static void abs(ref Vector3 vector)
    {
        vector.x = Mathf.Abs(vector.x);
        vector.y = Mathf.Abs(vector.y);
        vector.z = Mathf.Abs(vector.z);
    }

    public static void jitter(ref Vector3 vector, Vector3 range)
    {
        // The absolute range lets negative components work, and each axis is offset by a random
        // amount within ±range.
        MathHelper.abs(ref range);
        vector = vector + new Vector3(UnityEngine.Random.Range(-range.x, range.x), UnityEngine.Random.Range(-range.y, range.y), UnityEngine.Random.Range(-range.z, range.z));
    }
    #endregion
    #region Int Rounding
    public static int round_to_multiple(float value, int multiple)
    {
        if (multiple == 0)
            return (int)value;

        multiple = Mathf.Abs(multiple);

        int high_num = ceil_to_multiple(value, multiple);
        int low_num = floor_to_multiple(value, multiple);

        float high_test = high_num - value;
        float low_test = value - low_num;

        // Ties go to the higher multiple: 7.5 with a multiple of 5 gives a ceiling of 10 and a
        // floor of 5, both 2.5 away, so the result is 10.
        return (high_test <= low_test) ? (high_num) : (low_num);
    }

    public static int ceil_to_multiple(float value, int multiple)
    {
        int value_num = Mathf.CeilToInt(value);

        if (multiple == 0)
            return value_num;

        multiple = Mathf.Abs(multiple);

        if (value_num == multiple)
            return value_num;

        if (value_num % multiple == 0)
            return value_num;

        // Integer division truncates toward zero, so only positive values need the +1. With a
        // multiple of 5, 7 gives 10 and -7 gives -5.
        return ((value_num / multiple) + (value_num > 0 ? 1 : 0)) * multiple;
    }
        
    public static int floor_to_multiple(float value, int multiple)
    {
        int value_num = Mathf.FloorToInt(value);

        if (multiple == 0)
            return value_num;

        multiple = Mathf.Abs(multiple);

        if (value_num == multiple)
            return value_num;

        if (value_num % multiple == 0)
            return value_num;

        // Truncation toward zero needs the -1 only for negative values. With a multiple of 5, 7
        // gives 5 and -7 gives -10.
        return ((value_num / multiple) - (value_num < 0 ? 1 : 0)) * multiple;
    }
    #endregion
    #region DateTime
    public static DateTime floor_to_time(DateTime date, int hour, int minutes = 0, int seconds = 0)
    {
        DateTime floored_at_hour = new DateTime(date.Year, date.Month, date.Day, hour, minutes, seconds);

        // If the clock time is still ahead today, the previous day's occurrence is the floor. For
        // example, 02:00 with hour 6 gives 06:00 of the day before.
        if (date < floored_at_hour)
        {
            return floored_at_hour.Subtract(new TimeSpan(1, 0, 0, 0));
        }

        return floored_at_hour;
    }

    public static DateTime ceil_to_time(DateTime date, int hour, int minutes = 0, int seconds = 0)
    {
        DateTime floored_at_hour = new DateTime(date.Year, date.Month, date.Day, hour, minutes, seconds);

        // Past today's clock time, the next day's occurrence is the ceiling. For example, 08:00
        // with hour 6 gives 06:00 the next day, and an exact match returns itself.
        if (date > floored_at_hour)
        {
            return floored_at_hour.AddDays(1);
        }

        return floored_at_hour;
    }
    #endregion
    #region Transform & extensions
    // extensions
    public static void face_direction(this Transform transform, Vector2 direction)
    {
        Quaternion quater = Quaternion.identity;
        // Rotates +X onto the direction, with z = 0, and applies it as a local rotation.
        quater.SetFromToRotation(Vector3.right, direction);
        transform.localRotation = quater;
    }

    // rotates a Vector counter clockwise
    public static Vector2 rotate(this Vector2 vector, float radians)
    {
        float cosine = Mathf.Cos(radians);
        float sine = Mathf.Sin(radians);
        // The new x is kept aside so the y line can still use the old x. For example, (1,0)
        // rotated by π/2 gives about (0,1).
        float xp = vector.x * cosine - vector.y * sine;
        vector.y = vector.x * sine + vector.y * cosine;
        vector.x = xp;
        return vector;
    }

    // reflects a Vector
    public static Vector2 reflect(this Vector2 vector, Vector2 surface_normal)
    {
        surface_normal.Normalize();
        // The normal is normalized first, so its length does not matter; v - 2(v·n)n flips the
        // component along the normal.
        return vector - 2.0f * (Vector2.Dot(vector, surface_normal) * surface_normal);
    }

    // converts a Vector to either a vertical or horizontal vector
    // note: 45 degree vectors will convert to vertical
    public static Vector2 nearest_axis(this Vector2 vector)
    {
        // The strict > sends ties to vertical. For example, (3,-4) becomes (0,-1).
        if (Mathf.Abs(vector.x) >  System.Math.Abs(vector.y))
        {
            vector.y = 0.0f;
        }
        else
        {
            vector.x = 0.0f;
        }
        return vector.normalized;
    }
    #endregion
}
