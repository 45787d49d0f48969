// Stand-in for the outside Renmerix.CSContracts.Util.NumberUtil (number helpers): the range checks and clamping the control library calls.
namespace Renmerix.CSContracts.Util
{
    public static partial class NumberUtil
    {
        /// <summary>
        /// True when value lies between min and max, both included.
        /// </summary>
        public static bool IsBetween(this int value, int min, int max)
        {
            return IsBetween(value, min, max, true, true);
        }

        /// <summary>
        /// True when value lies between min and max; each bound counts only when its flag says so.
        /// </summary>
        public static bool IsBetween(this double value, double min, double max, bool includeMin = true, bool includeMax = true)
        {
            return (includeMin ? value >= min : value > min) && (includeMax ? value <= max : value < max);
        }

        public static void MakeBetween(this ref int value, int min, int max)
        {
            value = Math.Min(Math.Max(value, min), max);
        }

        public static void MakeBetween(this ref double value, double min, double max)
        {
            value = Math.Min(Math.Max(value, min), max);
        }
    }
}
