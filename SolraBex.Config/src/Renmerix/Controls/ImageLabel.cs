/*
 * Shows an image in an auto-width first column and a text block in a star-width second column,
 * wrapped in a border. The Text dependency property passes each change through the virtual
 * SetText, so subclasses can change how text is shown. Helper methods grow the grid: one adds auto
 * rows and puts a button under the image and text, and others add an auto column at the right for
 * each new button. AddCopyButton uses this mechanism to place a button that copies Text to the
 * clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls
{
    class ImageLabel : UserControl
    {
        readonly Image _image;
        readonly TextBlock _tb;

        /// <summary>
        /// Protected so subclasses can add their own rows, columns and children to the same layout.
        /// </summary>
        protected Grid Grid;
        protected Border Border;

        public ImageLabel()
        {
            Border = new Border();
            Grid = new Grid();

            Grid.AddGridColumns(GridLength.Auto, new GridLength(1, GridUnitType.Star));

            _tb = ControlFactories.CreateTextBlock(string.Empty, new Thickness(5, 0, 0, 0), HorizontalAlignment.Stretch, VerticalAlignment.Center, true, true);
            // Caps the text at 200 units high however much text it wraps.
            _tb.MaxHeight = 200;
            _image = ControlFactories.CreateImage();
            _image.AddToGrid(Grid, 0);
            _tb.AddToGrid(Grid, 1);

            Border.Child = Grid;

            Content = Border;
        }

        public virtual void SetText(string text)
        {
            _tb.Text = text;
        }

        public InlineCollection Inlines => _tb.Inlines;

        public ImageSource Image
        {
            get => _image.Source;
            set => _image.Source = value;
        }

        public double ImageWidth
        {
            get => _image.Width;
            set => _image.Width = value;
        }

        public double ImageHeight
        {
            get => _image.Height;
            set => _image.Height = value;
        }

        public HorizontalAlignment HorizontalCustomContentAlignment
        {
            get => Grid.HorizontalAlignment;
            set => Grid.HorizontalAlignment = value;
        }

        public VerticalAlignment VerticalCustomContentAlignment
        {
            get => Grid.VerticalAlignment;
            set => Grid.VerticalAlignment = value;
        }

        public Button AddButtonBelowText(string text, double? w = 75, double top = 5, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center, RoutedEventHandler? click = null)
        {
            // Adds two auto rows on each call. On the first call the grid gets rows 0 and 1, and
            // the button goes into row 1 starting at column 0, spanning the two original columns.
            Grid.AddGridRows(GridLength.Auto, GridLength.Auto);
            var button = ControlFactories.CreateButton(text, w, 24, new Thickness(5, top, 5, 5), new Thickness(5, 0, 5, 0), horizontalAlignment, click: click);
            button.AddToGrid(Grid, 0, 1, 2, 1);
            return button;
        }

        public Button AddButtonNextToText(string text, double? w = 75, RoutedEventHandler? click = null)
        {
            // Each call appends one auto column, and the button goes into that last column. For
            // example, the first call adds column 2 next to the image and text columns.
            Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var button = ControlFactories.CreateButton(text, w, 24, new Thickness(10, 5, 5, 5), new Thickness(5, 0, 5, 0), HorizontalAlignment.Right, click: click);
            button.AddToGrid(Grid, Grid.ColumnDefinitions.Count - 1);
            return button;
        }

        public ImageButton AddImageButtonNextToText(ImageSource image, string toolTipText, double? w = 24, double? h = 24, Thickness? margin = null, Thickness? padding = null, RoutedEventHandler? click = null, bool withBorder = false)
        {
            Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            margin ??= new Thickness(5);
            // withBorder selects the "RenmerixButton" style, otherwise no style key; the icon is
            // drawn at 16 by 16 inside a button of w by h.
            var button = ControlFactories.CreateImageButton(image, toolTipText, w, h, 16, 16, margin, padding, styleKey: withBorder ? "RenmerixButton" : null, click: click, horizontalAlignment: HorizontalAlignment.Right);
            button.AddToGrid(Grid, Grid.ColumnDefinitions.Count - 1);
            return button;
        }

        public void AddCopyButton(Thickness? margin = null, bool withBorder = false)
        {
            AddImageButtonNextToText(ResourceHelper.GetImageSource(@"Query\Copy"), "Copy", 24, 24, margin, new Thickness(0), (s, e) =>
            {
                // Reads the Text property when clicked, so the value copied is the one current at
                // click time, not at creation.
                ClipboardHelper.Copy(Text, this);
            },
                withBorder);
        }

        /// <summary>
        /// Checks the text block rather than the Text property, so it reflects whatever SetText or
        /// an override actually displayed.
        /// </summary>
        public bool HasText => !string.IsNullOrEmpty(_tb.Text);

        public virtual string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ImageLabel),
                new UIPropertyMetadata(null, OnTextChanged));

        /// <summary>
        /// The property is registered as string, so the value passed on is the new string or null.
        /// </summary>
        static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
        {
            ((ImageLabel)obj).SetText(ev.NewValue as string);
        }
    }
}
