/*
 * Draws a drop-zone overlay on an element during drag and drop: a tinted rectangle filling the
 * element, an optional dashed border, and a caption with an optional image centred inside. The
 * colours come from application resources, chosen by the active state. Changing IsActive asks the
 * adorner layer to update, so OnRender paints again with the other colour and opacity.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;


namespace Renmerix.Adorners
{
    class DragDropAdorner : Adorner
    {
        private readonly ImageSource _image;
        private readonly string _text = string.Empty;
        /// <summary>
        /// Picks the drop-zone colour and opacity in OnRender. Set it through IsActive so that a
        /// change causes a repaint.
        /// </summary>
        private bool _isActive;

        public double ActiveBrushOpacity { get; set; }
        public double InactiveBrushOpacity { get; set; }
        public bool ShowDashedLine { get; set; }

        public DragDropAdorner(UIElement adornedElement) : base(adornedElement)
        {
            ActiveBrushOpacity = 0.8;
            InactiveBrushOpacity = 0.85;
            // Hit testing is off so the overlay doesn't take mouse or drag events away from the
            // element under it.
            this.IsHitTestVisible = false;
            ShowDashedLine = true;
        }

        public DragDropAdorner(UIElement adornedElement, ImageSource image, string text, bool isActive = true)
            : this (adornedElement)
        {
            _image = image;
            _text = text;
            _isActive = isActive;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var rect = new Rect(AdornedElement.RenderSize);
            // Shrinks the rect by half a unit on each side so the 1-unit border stroke, centred on
            // the edge, stays inside the element. A 100x40 element gives a 99x39 rect starting at
            // (0.5,0.5).
            rect.Inflate(-0.5, -0.5);
            Pen dropIndicatorPen = null;
            if (ShowDashedLine)
            {
                dropIndicatorPen = new Pen((Brush)FindResource("InsertionAdornerColorBrush"), 1);
                dropIndicatorPen.DashCap = PenLineCap.Square;
                dropIndicatorPen.DashStyle = new DashStyle(new DoubleCollection { 3, 3 }, 0);
                // A frozen pen or brush is read-only, so WPF doesn't track it for changes while
                // rendering.
                dropIndicatorPen.Freeze();
            }

            Brush adornerBrush = new SolidColorBrush((Color)FindResource(IsActive ? "ActiveDropZoneColor" : "InactiveDropZoneColor"));
            adornerBrush.Opacity = IsActive ? ActiveBrushOpacity : InactiveBrushOpacity;
            adornerBrush.Freeze();
            drawingContext.DrawRectangle(adornerBrush, dropIndicatorPen, rect);

            var formattedText = CSContracts.Util.WpfUtil.FormatText(_text, "Segoe UI", 14, false, (Brush)FindResource("ControlTextBrush"));

            double textX; //Text top left corner positions relative to adorner
            double textY;

            if (_image != null)
            {
                //Image and text are drawn centered together in the adorner.
                var combinedWidth = _image.Width + formattedText.Width + 10;
                // Offsets are truncated to whole units. For example, a rect 200 wide, an image 16
                // wide and text 50 wide give combinedWidth 76, drawWidth 62 and textX 62+16+10 =
                // 88.
                var drawWidth = (int)((rect.Width - combinedWidth) / 2);
                var drawHeight = (int)((rect.Height - _image.Height) / 2);
                drawingContext.DrawImage(_image, new Rect(drawWidth, drawHeight, _image.Width, _image.Height));
                textX = drawWidth + _image.Width + 10;  //Space between image and text hardcoded to 10
            }
            else
            {
                // Without an image only the text is centred; text 50 wide in a 200-wide rect
                // starts at x = 75.
                textX = (int)((rect.Width - formattedText.Width) / 2); //Text centered
            }

            //Text is always centered vertically in the adorner
            textY = ((rect.Height - formattedText.Height) / 2);

            drawingContext.DrawText(formattedText, new Point(textX, textY));
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Skipping equal values avoids asking the layer to redraw when nothing changed.
                if (_isActive == value)
                    return;
                _isActive = value;
                // Updating the layer makes the adorner render again, so the new colour and opacity
                // appear.
                AdornerLayer.GetAdornerLayer(AdornedElement).Update();
            }
        }
    }
}
