// Stand-in for the outside hidden-string helper CacheHelpers: it decodes nothing and returns the number as text.
using System.Globalization;

public static partial class CacheHelpers
{
    public static string bq(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
