// Stand-in for the outside Renmerix.CSContracts.Util.HelperUtil (general helpers): the members the control library calls.
using System.Globalization;
using System.Net.Mail;

namespace Renmerix.CSContracts.Util
{
    public static partial class HelperUtil
    {
        public static bool IsAmPmTimeDesignatorInUse()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("t");
        }

        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && MailAddress.TryCreate(email, out var address) && address.Address == email;
        }

        public static bool IsOneOf<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }

        /// <summary>
        /// Binary search over the indexes [<paramref name="start"/>, <paramref name="end"/>) for
        /// <paramref name="value"/>, where compare(index, value) orders the item at index against the value.
        /// Returns the index found, or the bitwise complement of the insertion point.
        /// </summary>
        public static int BinarySearch(int start, int end, int value, Func<int, int, int> compare)
        {
            int lo = start;
            int hi = end - 1;
            while (lo <= hi)
            {
                int mid = lo + ((hi - lo) >> 1);
                int order = compare(mid, value);
                if (order == 0)
                {
                    return mid;
                }
                if (order < 0)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            return ~lo;
        }
    }
}
