using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Renmerix.Wpf.Common.Utils;

/// <summary>
/// A control that behaves like a <see cref="Grid"/> but sits within a <see cref="ScrollViewer"/> and manages
/// the scroll position of its contents, providing virtualization for large collections of items.
/// </summary>
internal sealed partial class ScrollableGrid : Grid, IScrollInfo
{
    /// <summary>
    /// Item count and the first and last visible indexes describe the window of rows being
    /// realized.
    /// </summary>
    private int _itemCount, _firstVisible, _lastVisible;

    private ContextMenu? _contextMenu;
    private Func<int, bool>? _isItemSelected;
    private Func<int, string>? _primaryText, _secondaryText, _tertiaryText;
    private Action<int, bool>? _selectionChanged;

    private Func<int, ImageSource>? _imageSelector;
    private Func<int, string>? _toolTipSelector;
    private Action<int, bool>? _checkChanged;

    private bool _isUpdating;
    private double _rowHeight, _headerHeight;

    private bool _isInitialized, _canVerticallyScroll, _canHorizontallyScroll;
    private ScrollViewer _scrollOwner = null!;

    private Point _offset = new(0, 0);
    private Size _extent = new(0, 0), _viewport = new(0, 0);

    /// <summary>
    /// A control that behaves like a Grid but sits within a ScrollViewer and manages
    /// the scroll position of its contents, providing virtualization for large collections of items.
    /// </summary>
    public ScrollableGrid()
    {
        // Tab enters the grid once and then leaves it, instead of stepping through every row.
        KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Once);

        cjs();
    }

    /// <summary>
    /// Get or sets a value indicating whether scrolling on the vertical axis is possible.
    /// </summary>
    public bool CanVerticallyScroll
    {
        get => _canVerticallyScroll;
        set => _canVerticallyScroll = value;
    }

    /// <summary>
    /// Get or sets a value indicating whether scrolling on the horizontal axis is possible.
    /// </summary>
    public bool CanHorizontallyScroll
    {
        get => _canHorizontallyScroll;
        set => _canHorizontallyScroll = value;
    }

    /// <summary>
    /// Gets the horizontal size of the extent.
    /// </summary>
    public double ExtentWidth => _extent.Width;

    /// <summary>
    /// Gets the vertical size of the extent.
    /// </summary>
    public double ExtentHeight => _extent.Height;

    /// <summary>
    /// Gets the horizontal size of the viewport for this content.
    /// </summary>
    public double ViewportWidth => _viewport.Width;

    /// <summary>
    /// Gets the vertical size of the viewport for this content.
    /// </summary>
    public double ViewportHeight => _viewport.Height;

    /// <summary>
    /// Gets the horizontal offset of the scrolled content.
    /// </summary>
    public double HorizontalOffset => _offset.X;

    /// <summary>
    /// Gets the vertical offset of the scrolled content.
    /// </summary>
    public double VerticalOffset => _offset.Y;

    /// <summary>
    /// Unsupported API for grid. Overloaded.
    /// </summary>
    public Rect MakeVisible(Visual visual, Rect rectangle) => rectangle;

    /// <summary>
    /// Gets or sets a ScrollViewer element that controls scrolling behavior.
    /// </summary>
    public ScrollViewer ScrollOwner
    {
        get => _scrollOwner;
        set
        {
            _scrollOwner = value;
            // Each assignment adds another ScrollChanged handler, and a previous owner's handler
            // is not removed.
            _scrollOwner.ScrollChanged += OnScrollChanged;
        }
    }

    /// <summary>
    /// Sets the amount of horizontal offset. Overloaded
    /// </summary>
    /// <param name="offset">The degree to which content is horizontally offset from the containing viewport.</param>
    public void SetHorizontalOffset(double offset)
    {
    }

    /// <summary>
    /// Sets the amount of vertical offset.
    /// </summary>
    /// <param name="offset">The degree to which content is vertically offset from the containing viewport.</param>
    public void SetVerticalOffset(double offset)
    {
        // The visual viewport must fall within the extent
        if (_offset.Y != offset)
        {
            // Offsets below zero, or any offset when all content fits the viewport, snap to the
            // top.
            if (offset < 0 || _viewport.Height >= _extent.Height)
            {
                offset = 0;
            }
            else if (offset + _viewport.Height > _extent.Height)
            {
                // Clamps so the viewport bottom meets the extent bottom; for example extent 500
                // and viewport 200 give a maximum of 300.
                offset = _extent.Height - _viewport.Height;
            }

            _offset.Y = offset;
        }

        // These refreshes run even when the offset is unchanged, so the owner and layout update on
        // every call.
        _scrollOwner.InvalidateScrollInfo();
        InvalidateArrange();
        cjt();
        cjm();
    }

    /// <summary>
    /// Scrolls down within content by one line.
    /// </summary>
    public void LineDown() => SetVerticalOffset(VerticalOffset + 1);

    /// <summary>
    /// Scrolls up within content by one line.
    /// </summary>
    public void LineUp() => SetVerticalOffset(VerticalOffset - 1);

    /// <summary>
    /// Unsupported API for grid. Overloaded
    /// </summary>
    public void LineLeft()
    {

    }

    /// <summary>
    /// Unsupported API for grid. Overloaded
    /// </summary>
    public void LineRight()
    {

    }

    /// <inheritdoc cref="LineDown()"/>
    public void MouseWheelDown() => SetVerticalOffset(VerticalOffset + 1);

    /// <inheritdoc cref="LineUp()"/>
    public void MouseWheelUp() => SetVerticalOffset(VerticalOffset - 1);

    /// <inheritdoc cref="LineLeft()"/>
    public void MouseWheelLeft() => SetHorizontalOffset(HorizontalOffset - 1);

    /// <inheritdoc cref="LineRight()"/>
    public void MouseWheelRight() => SetHorizontalOffset(HorizontalOffset + 1);

    /// <summary>
    /// Scrolls down within content by one page.
    /// </summary>
    public void PageDown() => SetVerticalOffset(VerticalOffset + ViewportHeight);

    /// <summary>
    /// Scrolls up within content by one page.
    /// </summary>
    public void PageUp() => SetVerticalOffset(VerticalOffset - ViewportHeight);

    /// <summary>
    /// Unsupported API for grid. Overloaded.
    /// </summary>
    public void PageLeft() => SetHorizontalOffset(HorizontalOffset - ViewportWidth);

    /// <summary>
    /// Unsupported API for grid. Overloaded.
    /// </summary>
    public void PageRight() => SetHorizontalOffset(HorizontalOffset + ViewportWidth);
}
