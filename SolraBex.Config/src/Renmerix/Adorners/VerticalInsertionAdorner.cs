/*
 * Draws a dashed vertical insertion line at the left or right edge of an element, to mark a drop
 * position between side-by-side items. A triangle beyond each end of the line points at it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Renmerix.Adorners
{
    class VerticalInsertionAdorner : Adorner
    {
        public bool ShowAfterElement { get; set; }
        public double HorizontalOffset { get; set; }
        public double? CustomHeight { get; set; }

        public VerticalInsertionAdorner(UIElement adornedElement,
            bool showAfterElement = false, double horizontalOffset = 0, double? customHeight = null)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            ShowAfterElement = showAfterElement;
            HorizontalOffset = horizontalOffset;
            CustomHeight = customHeight;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // For example, an 80-wide element with ShowAfterElement set and HorizontalOffset -1
            // puts the line at x = 79.
            var x = (ShowAfterElement ? AdornedElement.RenderSize.Width : 0) + HorizontalOffset;
            var height = CustomHeight ?? AdornedElement.RenderSize.Height;

            var start = new Point(x, 0);
            var end = new Point(x, height);

            var adornerBrush = (Brush)FindResource("InsertionAdornerColorBrush");

            var pen = new Pen(adornerBrush, 2);
            pen.DashCap = PenLineCap.Square;
            pen.DashStyle = new DashStyle(new DoubleCollection { 2, 2 }, 0);

            drawingContext.DrawLine(pen, start, end);

            var triangleUp = Geometry.Parse("M0,4 L8,4 L4,0 Z").Clone();
            // The shape's base is at y=4 and its tip at (4,0). Moved by (x-4, height), it sits
            // below the line with its tip at (x, height), pointing up.
            triangleUp.Transform = new TranslateTransform(x - 4, height);
            drawingContext.DrawGeometry(adornerBrush, null, triangleUp);

            var triangleDown = Geometry.Parse("M0,0 L8,0 L4,4 Z").Clone();
            // The tip at (4,4), moved by (x-4, -5), lands at (x, -1), just above the top end,
            // pointing down.
            triangleDown.Transform = new TranslateTransform(x - 4, -5);
            drawingContext.DrawGeometry(adornerBrush, null, triangleDown);
        }
    }
}
