#nullable enable
using System.Windows;
using System.Windows.Media;

/// <summary>
/// Holds a brush that is set up once when the type is first used.
/// </summary>
internal static partial class BrushCache
{
    private static Brush? _cachedBrush;

    static BrushCache()
    {
        // Runs once, before the type is first used.
        axj(BrushKind.Default);
    }
}
