// Stand-in for the outside Renmerix.CSContracts.Util.StringUtil (string helpers): the members the control library calls.
using System.Text;

namespace Renmerix.CSContracts.Util
{
    public static partial class StringUtil
    {
        public static string PrependIfNotStartsWith(string text, string prefix)
        {
            text ??= string.Empty;
            return text.StartsWith(prefix, StringComparison.Ordinal) ? text : prefix + text;
        }

        /// <summary>
        /// Wraps the text in <paramref name="wrap"/> on both sides when it contains <paramref name="what"/>.
        /// </summary>
        public static string WrapIfContains(string text, string what, string wrap)
        {
            return text != null && text.Contains(what) ? wrap + text + wrap : text;
        }

        public static bool StringContainsCaseInsensitive(this string text, string what)
        {
            return text != null && what != null && text.IndexOf(what, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        public static string AbbreviateWithEllipsis(this string text, int maxLength)
        {
            if (text == null || text.Length <= maxLength)
            {
                return text;
            }
            return text.Substring(0, Math.Max(0, maxLength - 3)) + "...";
        }

        /// <summary>
        /// The first line of the text, followed by an ellipsis when more lines follow.
        /// </summary>
        public static string AbbreviateMultilineTextWithEllipsis(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            int index = text.IndexOfAny(new[] { '\r', '\n' });
            return index < 0 ? text : text.Substring(0, index) + "...";
        }

        public static List<string> GetDuplicateStrings(this IEnumerable<string> strings, bool caseSensitive)
        {
            var comparer = caseSensitive ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase;
            return strings.GroupBy(s => s, comparer).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
        }

        public static string FormatStrings(this IEnumerable<string> strings, string separator)
        {
            return string.Join(separator, strings);
        }
    }
}
