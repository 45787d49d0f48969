// Stand-in for the outside Renmerix.CSContracts.Util.CollectionUtil (collection helpers): the members the control library calls.
using System.Collections;

namespace Renmerix.CSContracts.Util
{
    public static partial class CollectionUtil
    {
        public static bool IsListNullOrEmpty(this IEnumerable list)
        {
            return list is ICollection collection ? collection.Count == 0 : IsEnumerableNullOrEmpty(list);
        }

        public static bool IsEnumerableNullOrEmpty(this IEnumerable enumerable)
        {
            if (enumerable == null)
            {
                return true;
            }
            IEnumerator enumerator = enumerable.GetEnumerator();
            try
            {
                return !enumerator.MoveNext();
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// The integers from <paramref name="from"/> to <paramref name="to"/> (inclusive) in steps of <paramref name="step"/>.
        /// </summary>
        public static List<int> IntList(int from, int to, int step)
        {
            var list = new List<int>();
            for (int i = from; step > 0 ? i <= to : i >= to; i += step)
            {
                list.Add(i);
            }
            return list;
        }
    }
}
