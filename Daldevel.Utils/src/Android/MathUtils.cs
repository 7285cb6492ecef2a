/*
 * Clamps numbers to lower and upper limits for int, double and float alike, and parses text into a
 * clamped int.
 */
namespace Daldevel.Utils.Android
{
    public static class MathUtils
    {
        /// <summary>
        /// The minimum is applied first, then the maximum, so (15, 0, 10) gives 10. When minimum
        /// exceeds maximum, maximum wins: (5, 10, 0) gives 0.
        /// </summary>
        public static int EnforceBounds(int val, int minimum, int maximum)
        {
            return Math.Min(Math.Max(val, minimum), maximum);
        }

        public static double EnforceBounds(double val, double minimum, double maximum)
        {
            return Math.Min(Math.Max(val, minimum), maximum);
        }

        public static float EnforceBounds(float val, float minimum, float maximum)
        {
            return Math.Min(Math.Max(val, minimum), maximum);
        }

        public static int EnforceMax(int val, int maximum)
        {
            return Math.Min(val, maximum);
        }

        public static double EnforceMax(double val, double maximum)
        {
            return Math.Min(val, maximum);
        }

        public static float EnforceMax(float val, float maximum)
        {
            return Math.Min(val, maximum);
        }

        public static int EnforceMin(int val, int minimum)
        {
            return Math.Max(val, minimum);
        }

        public static double EnforceMin(double val, double minimum)
        {
            return Math.Max(val, minimum);
        }

        public static float EnforceMin(float val, float minimum)
        {
            return Math.Max(val, minimum);
        }

        public static int ParseIntWithinRange(string val, int minimum, int maximum)
        {
            // A failed parse leaves intVal at 0, which is then clamped, so "abc" with range 5 to
            // 10 yields 5.
            int.TryParse(val, out int intVal);

            return EnforceBounds(intVal, minimum, maximum);
        }
    }
}
