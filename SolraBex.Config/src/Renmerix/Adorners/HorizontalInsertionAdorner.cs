/*
 * Draws a dashed horizontal insertion line along the top or bottom edge of an element, to mark
 * where a dragged item will be placed. A small filled triangle at each end points in toward the
 * line. Offsets and an optional width let callers shift or resize the line.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Renmerix.Adorners
{
    class HorizontalInsertionAdorner : Adorner
    {
        public bool ShowAfterElement { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public double? CustomWidth { get; set; }

        public HorizontalInsertionAdorner(UIElement adornedElement,
            bool showAfterElement = false, double horizontalOffset = 0, double verticalOffset = 0, double? customWidth = null)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            ShowAfterElement = showAfterElement;
            HorizontalOffset = horizontalOffset;
            VerticalOffset = verticalOffset;
            CustomWidth = customWidth;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var width = CustomWidth ?? AdornedElement.RenderSize.Width;
            // The bottom position is one unit above the element's height. For example, a 30-high
            // element with ShowAfterElement set gives y = 29 + VerticalOffset.
            var height = AdornedElement.RenderSize.Height - 1;
            var x = HorizontalOffset;
            var y = (ShowAfterElement ? height : 0) + VerticalOffset;

            var start = new Point(x, y);
            var end = new Point(x + width, y);

            var brush = (Brush)FindResource("InsertionAdornerColorBrush");

            Pen pen = new Pen(brush, 2);
            pen.DashCap = PenLineCap.Square;
            pen.DashStyle = new DashStyle(new DoubleCollection { 2, 2 }, 0);

            drawingContext.DrawLine(pen, start, end);

            // Clone gives a modifiable copy, so its Transform can be set. The triangle's tip is at
            // (4,4); moved by (x-5, y-4), it spans x-5 to x-1, with its tip at (x-1, y) pointing
            // right at the line's start.
            var triangleLeft = Geometry.Parse("M0,8 L4,4 L0,0 Z").Clone();
            triangleLeft.Transform = new TranslateTransform(x - 5, y - 4);
            drawingContext.DrawGeometry(brush, null, triangleLeft);

            var triangleRight = Geometry.Parse("M0,4 L4,8 L4,0 Z").Clone();
            // This triangle's tip is at (0,4), so the move puts it at (x+width, y), pointing left
            // at the line's end.
            triangleRight.Transform = new TranslateTransform(x + width, y - 4);
            drawingContext.DrawGeometry(brush, null, triangleRight);
        }
    }
}
