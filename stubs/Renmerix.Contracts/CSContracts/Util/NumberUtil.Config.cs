// Stand-in for the outside Renmerix.CSContracts.Util.NumberUtil (number helpers): called members only.
namespace Renmerix.CSContracts.Util
{
    public static partial class NumberUtil
    {
        /// <summary>
        /// True when value lies between min and max; each bound counts only when its flag says so.
        /// </summary>
        public static bool IsBetween(int value, int min, int max, bool includeMin, bool includeMax)
        {
            return (includeMin ? value >= min : value > min) && (includeMax ? value <= max : value < max);
        }
    }
}
