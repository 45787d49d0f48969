/*
 * A TextBlock that starts with auto-sizing on and calls UpdateSize whenever it is resized, its
 * enabled state changes or it loads; Unloaded goes to OnUnloaded.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;

internal partial class AutoSizeTextBlock : TextBlock
{
    private DependencyPropertyDescriptor m_descriptor;

    // Ctor
    public AutoSizeTextBlock()
    {
        m_autoSize = true;
        SizeChanged += UpdateSize;
        IsEnabledChanged += UpdateSize;
        Loaded += UpdateSize;
        Unloaded += OnUnloaded;
    }

    private bool m_autoSize;
    private static readonly Brush s_foregroundBrush;
    private static readonly Brush s_disabledForegroundBrush;
}
