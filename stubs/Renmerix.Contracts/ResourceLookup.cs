// Stand-in for the outside ResourceLookup (hidden-string lookup): called members only; the table is not here, so it returns the number as text.
using System.Globalization;

public static partial class ResourceLookup
{
    public static string GetText(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }

    public static string rd(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
