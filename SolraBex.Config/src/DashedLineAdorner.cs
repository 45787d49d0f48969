using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

/// <summary>
/// Represents a horizontal dashed adorner with markers on each end used by a grid column proxy.
/// </summary>
internal sealed partial class DashedLineAdorner : Adorner
{
    private bool _inverted;
    private double _horizontalOffset;
    private double _verticalOffset;
    private double? _width;

    /// <summary>
    /// Represents a horizontal dashed adorner with markers on each end used by a grid column proxy.
    /// </summary>
    public DashedLineAdorner(UIElement adornedElement, bool inverted = false, double horizontalOffset = 0, double verticalOffset = 0, double? width = null)
        : base(adornedElement)
    {
        IsHitTestVisible = false;

        // The inversion flag is set before the offsets, and the width is applied last.
        SetInverted(inverted);

        HorizontalOffset = horizontalOffset;
        VerticalOffset = verticalOffset;

        SetWidth(width);
    }

    /// <summary>
    /// Horizontal offset to apply to the rendering of the visual.
    /// </summary>
    public double HorizontalOffset
    {
        get => _horizontalOffset;
        set => _horizontalOffset = value;
    }
    /// <summary>
    /// Vertical offset to apply to the rendering of the visual.
    /// </summary>
    public double VerticalOffset
    {
        get => _verticalOffset;
        set => _verticalOffset = value;
    }

    /// <summary>
    /// Draws the dashed line and its end markers.
    /// </summary>
    protected override void OnRender(DrawingContext drawingContext)
    {
        // A null width means the adorned element's rendered width is used instead.
        double width = GetWidth() ?? AdornedElement.RenderSize.Width, x0, y0, y1;
        // Inverted adorners draw one unit above the bottom edge, so the line stays inside the
        // element.
        y0 = y1 = AdornedElement.RenderSize.Height - 1;

        // Align inverted adorners at bottom of column instead of top
        x0 = HorizontalOffset;
        y0 = (GetInverted() ? y0 : 0) + VerticalOffset;

        Point p0 = new(x0, y0), p1 = new(x0 + width, y0);

        // Adorn the container
        Brush adornerBrush = (Brush)FindResource(ResourceLookup.rd(-1159784351));
        // A 2-unit pen with dash array [2, 2] draws dashes and gaps of equal length, measured in
        // pen thickness.
        Pen pen = new(adornerBrush, 2.0);
        pen.DashCap = PenLineCap.Square;
        pen.DashStyle = new([2, 2], 0);

        drawingContext.DrawLine(pen, p0, p1);

        // Mark the ends
        Geometry startTab = Geometry.Parse(ResourceLookup.rd(-1159784220)).Clone();
        // The start tab is shifted 5 left and 4 up so it sits centered on the line's left end.
        startTab.Transform = new TranslateTransform(x0 - 5, y0 - 4);
        drawingContext.DrawGeometry(adornerBrush, null, startTab);

        Geometry endTab = Geometry.Parse(ResourceLookup.rd(-1159784195)).Clone();
        // The end tab starts at the line's right end and is raised by the same 4 units.
        endTab.Transform = new TranslateTransform(x0 + width, y0 - 4);
        drawingContext.DrawGeometry(adornerBrush, null, endTab);
    }
}
