using System.Windows;
using System.Windows.Controls;

using MCW = Renmerix.Wpf.Common.Utils.WpfUtil;


/// <summary>
/// TextBlock with leading image.
/// </summary>
internal partial class IconTextControl
    : UserControl
{
    private readonly Image _image;
    private readonly TextBlock _textBlock;

    /// <summary>
    /// Exposed to subclasses so they can restyle the frame or add grid cells.
    /// </summary>
    protected Grid LayoutGrid;
    protected Border Frame;

    /// <summary>
    /// The Text dependency property.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(IconTextControl), new UIPropertyMetadata(null, new PropertyChangedCallback(OnTextChanged)));

    /// <summary>
    /// Initializes a new instance of the <see cref="IconTextControl"/> class.
    /// </summary>
    public IconTextControl()
    {
        Frame = new Border();

        LayoutGrid = new Grid();
        // The image column sizes to the image, and the text column takes the remaining width.
        MCW.AddGridColumns(LayoutGrid, GridLength.Auto, new GridLength(1, GridUnitType.Star));

        // The five-unit left margin separates the text from the icon.
        _textBlock = ControlFactory.Create(string.Empty, new Thickness(5, 0, 0, 0), HorizontalAlignment.Stretch, VerticalAlignment.Center, true, true, false, null, null);
        // Caps the wrapped text at 200 units of height.
        _textBlock.MaxHeight = 200;
        // A 16 by 16 icon, left aligned and vertically centred in the first column.
        _image = ControlFactory.Create(null, 16, 16, null, HorizontalAlignment.Left, VerticalAlignment.Center, null);

        MCW.AddToGrid(_image, LayoutGrid, 0, 0, 1, 1);
        MCW.AddToGrid(_textBlock, LayoutGrid, 1, 0, 1, 1);

        Frame.Child = LayoutGrid;
        Content = Frame;
    }


    /// <summary>
    /// Gets or sets the Text property value.
    /// </summary>
    public virtual string Text
    {
        // A cast of null yields null, so Text can be null despite the non-nullable type.
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
