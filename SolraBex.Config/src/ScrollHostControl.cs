using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renmerix.CSContracts.Localization;
using Renmerix.Wpf.Common.Utils;

/// <summary>
/// Hosts scrollable content inside a scroll container.
/// </summary>
internal sealed partial class ScrollHostControl : UserControl
{
    /// <summary>
    /// Hosts scrollable content inside a scroll container.
    /// </summary>
    public ScrollHostControl()
    {
        IsTabStop = false;
        // The content is created at field initialization, so it exists before it is wrapped in the
        // scroll container here.
        ScrollHost = ControlFactory.Create((object)ScrollContent, true, null, ScrollBarVisibility.Auto, ScrollBarVisibility.Auto, null);
        // Linking the content to its owner subscribes it to the container's scroll changes.
        ScrollContent.ScrollOwner = ScrollHost;

        Content = ScrollHost;

        Background = (Brush)FindResource(ResourceLookup.rd(-1159784109));
        SizeChanged += OnSizeChanged;
    }

    /// <summary>
    /// A localized text.
    /// </summary>
    public static string LocalizedTitle = Localizer.Localize(ResourceLookup.rd(-1159785856));

    /// <summary>
    /// The scroll container that hosts the content.
    /// </summary>
    protected readonly Views.ScrollContainer ScrollHost = null!;

    protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
    {
        // This runs before the base handler whenever keyboard focus enters or leaves the control.
        clx();
        base.OnIsKeyboardFocusWithinChanged(e);
    }

    /// <summary>
    /// The scrollable content of this control.
    /// </summary>
    protected readonly ScrollableItems ScrollContent = new();
    private bool _pendingUpdate = false;
    private string _text = string.Empty;
}
