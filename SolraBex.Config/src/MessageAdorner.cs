/*
 * Draws a message over the adorned element: a rectangle filled with a theme colour, with an
 * optional dashed border, and the message text centred, with an optional image to its left. The
 * active flag picks both the fill colour and its opacity. The adorner is not hit-test visible, so
 * input passes through to the element beneath.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Renmerix.Wpf.Common.Utils;


internal sealed partial class MessageAdorner
    : Adorner
{
    private double _activeOpacity;
    private double _inactiveOpacity;
    private bool _showBorder;
    private readonly ImageSource? _image;
    private bool _isActive;
    private readonly string _message = string.Empty;

    public MessageAdorner(UIElement adornedElement)
        : base(adornedElement)
    {
        SetActiveOpacity(0.8);
        SetInactiveOpacity(0.85);
        IsHitTestVisible = false;
        SetShowBorder(true);
    }

    /// <summary>
    /// Chains to the first constructor for the opacity and border defaults, then sets the image,
    /// message and active state.
    /// </summary>
    public MessageAdorner(UIElement adornedElement, ImageSource? image, string message, bool isActive = true)
        : this(adornedElement)
    {
        _image = image;
        _message = message;
        _isActive = isActive;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        var bounds = new Rect(AdornedElement.RenderSize);
        // Pulls each edge in by half a unit so the 1-unit pen lands on whole pixels inside the
        // element; a 100 by 40 element gives a 99 by 39 rectangle at (0.5, 0.5).
        bounds.Inflate(-0.5, -0.5);

        Pen? borderPen = null;

        if (GetShowBorder())
        {
            borderPen = new Pen((Brush)FindResource(ResourceLookup.GetString(-1159784351)), 1)
            {
                DashCap = PenLineCap.Square,
                DashStyle = new DashStyle([3, 3], 0)
            };
            // A frozen pen or brush is read-only, which lets WPF render it without tracking
            // changes.
            borderPen.Freeze();
        }

        var background = new SolidColorBrush((Color)FindResource(GetIsActive() ? ResourceLookup.GetString(-1159784412) : ResourceLookup.GetString(-1159784384)))
        {
            Opacity = GetIsActive() ? GetActiveOpacity() : GetInactiveOpacity()
        };
        background.Freeze();

        drawingContext.DrawRectangle(background, borderPen, bounds);

        var text = WpfUtil.FormatText(_message, ResourceLookup.GetString(-1159784386), 14, false, (Brush)FindResource(ResourceLookup.GetString(-1159784433)));

        double textLeft;

        if (_image != null)
        {
            // Image and text are centred as one block with a 10-unit gap; a 200-wide area with a
            // 16-wide image and 100-wide text gives a 126-wide block, the image at 37 and the text
            // at 63.
            double contentWidth = _image.Width + text.Width + 10;
            int imageLeft = (int)((bounds.Width - contentWidth) / 2);
            int imageTop = (int)((bounds.Height - _image.Height) / 2);

            drawingContext.DrawImage(_image, new Rect(imageLeft, imageTop, _image.Width, _image.Height));
            textLeft = imageLeft + _image.Width + 10;
        }
        else
        {
            // With no image the text alone is centred, and the int cast drops any fraction.
            textLeft = (int)((bounds.Width - text.Width) / 2);
        }

        // The vertical position keeps its fraction, unlike the horizontal ones.
        double textTop = (bounds.Height - text.Height) / 2;
        drawingContext.DrawText(text, new Point(textLeft, textTop));
    }
}
