/*
 * Float comparisons by the difference against float.Epsilon: equal values give false for
 * GreaterThan and true for GreaterThanOrEquals.
 */
namespace UnityUtilities
{
    /// <summary>
    /// 浮点数比较：差值小于 float.Epsilon 视为相等
    /// </summary>
    public static class FloatExtensions
    {
        public static bool GreaterThan(this float a, float b)
        {
            return a - b > float.Epsilon;
        }

        public static bool GreaterThanOrEquals(this float a, float b)
        {
            return a - b > -float.Epsilon;
        }
    }
}
