/*
 * A toolbar-styled button that lays out an image and a text block in a grid. The layout is rebuilt
 * whenever Orientation or ShowImageAfterText changes, and the constructor's Orientation assignment
 * builds the first layout. Changes to IsEnabled dim the image and swap the text brush. The Image
 * and Text dependency properties forward to SetImage and SetText. An optional small overlay image
 * can be laid over the grid and removed again, and any rebuild drops it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls
{
    class ImageTextButton : ButtonEx
    {
        readonly Image _image;
        /// <summary>
        /// Null while no overlay is shown; AddOverlay creates it, and RemoveOverlay or a layout
        /// rebuild clears it.
        /// </summary>
        Image? _overlay;
        readonly TextBlockEx _textBlock;
        readonly Grid _grid;

        int _imageMargin;
        int _textMargin;
        bool _showImageAfterText;

        Orientation _orientation;

        public ImageTextButton()
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;

            _grid = new Grid();
            Content = _grid;

            // CreateImage is virtual and runs here, so an override executes before any derived
            // constructor body has run.
            _image = CreateImage();
            _image.Stretch = Stretch.Fill;
            _textBlock = ControlFactories.CreateTextBlockEx(string.Empty, null, HorizontalAlignment.Stretch, VerticalAlignment.Center);
            // Sets equal left and right text margins of 5; ImageMargin is not set here, so the
            // image starts with no margin.
            TextMargin = 5;
            Template = (ControlTemplate)FindResource(@"RenmerixToolbarButton");
            FocusVisualStyle = (Style)FindResource("RenmerixFocusVisual");

            IsEnabledChanged += control_IsEnabledChanged;
            // Assigned last because the setter calls InitializeContent, which needs the grid,
            // image and text block to exist. Until this line the grid is empty.
            Orientation = Orientation.Horizontal;
        }

        void control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Dims the image instead of hiding it, and the text brush switches between the two
            // theme resources.
            _image.Opacity = IsEnabled ? 1 : DisabledButtonOpacity;
            _textBlock.Foreground = IsEnabled
                ? (Brush)FindResource(@"ControlTextBrush")
                : (Brush)FindResource(@"DisabledTextBrush");
        }

        protected virtual Image CreateImage()
        {
            return ControlFactories.CreateImage();
        }

        #region Properties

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

        public int ImageMargin
        {
            get => _imageMargin;

            set
            {
                _imageMargin = value;
                // Uses the orientation at the time of setting; changing Orientation later does not
                // recompute it. For example, ImageMargin = 4 in horizontal layout gives a left
                // margin of 4, and a later vertical layout replaces it with 2 on every side.
                _image.Margin = Orientation == Orientation.Horizontal
                    ? new Thickness(_imageMargin, 0, 0, 0)
                    : new Thickness(0, _imageMargin, 0, 0);
            }
        }

        public int TextMargin
        {
            get => _textMargin;

            set
            {
                _textMargin = value;
                _textBlock.Margin = new Thickness(_textMargin, 0, _textMargin, 0);
            }
        }

        public Orientation Orientation
        {
            get => _orientation;
            set
            {
                _orientation = value;
                InitializeContent();
            }
        }

        public bool ShowImageAfterText
        {
            get => _showImageAfterText;
            set
            {
                _showImageAfterText = value;
                InitializeContent();
            }
        }
        #endregion

        #region Methods

        public void SetText(string text)
        {
            _textBlock.Text = text;
        }

        public void SetImage(ImageSource image)
        {
            _image.Source = image;
        }

        public double FontSize
        {
            get => _textBlock.FontSize;
            set => _textBlock.FontSize = value;
        }

        public bool WrapText
        {
            get => _textBlock.TextWrapping == TextWrapping.Wrap;
            set => _textBlock.TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        public bool ShowEllipsis
        {
            get => _textBlock.TextTrimming == TextTrimming.CharacterEllipsis;
            set => _textBlock.TextTrimming = value ? TextTrimming.CharacterEllipsis : TextTrimming.None;
        }

        /// <summary>
        /// Rebuilds the grid from scratch on every Orientation or ShowImageAfterText change. All
        /// children are detached and re-added, except an overlay, which has to be added again.
        /// </summary>
        void InitializeContent()
        {
            _grid.ColumnDefinitions.Clear();
            _grid.RowDefinitions.Clear();
            _grid.Children.Clear();
            // The cleared children included any overlay, so the reference is dropped to match;
            // AddOverlay will then create a new one.
            _overlay = null;

            if (_orientation == Orientation.Horizontal)
            {
                _grid.AddGridColumns(GridLength.Auto, new GridLength(1, GridUnitType.Star));
                _image.HorizontalAlignment = HorizontalAlignment.Left;
                _image.VerticalAlignment = VerticalAlignment.Center;
                _textBlock.TextAlignment = TextAlignment.Left;
                if (_showImageAfterText)
                {
                    _grid.AddGridColumns(new GridLength(1, GridUnitType.Star), GridLength.Auto);
                    _image.AddToGrid(_grid, 1);
                    _textBlock.AddToGrid(_grid, 0);
                }
                else
                {
                    _grid.AddGridColumns(GridLength.Auto, new GridLength(1, GridUnitType.Star));
                    _image.AddToGrid(_grid, 0);
                    _textBlock.AddToGrid(_grid, 1);
                }
            }
            else
            {
                _image.HorizontalAlignment = HorizontalAlignment.Center;
                _image.VerticalAlignment = VerticalAlignment.Top;
                // The vertical layout overwrites any margin set through ImageMargin.
                _image.Margin = new Thickness(2);
                _textBlock.TextAlignment = TextAlignment.Center;
                if (_showImageAfterText)
                {
                    // Vertical layouts use rows only, so image and text share column 0, and
                    // ShowImageAfterText decides which row gets the auto height.
                    _grid.AddGridRows(new GridLength(1, GridUnitType.Star), GridLength.Auto);
                    _image.AddToGrid(_grid, 0, 1);
                    _textBlock.AddToGrid(_grid, 0, 0);
                }
                else
                {
                    _grid.AddGridRows(GridLength.Auto, new GridLength(1, GridUnitType.Star));
                    _image.AddToGrid(_grid, 0, 0);
                    _textBlock.AddToGrid(_grid, 0, 1);
                }
            }
        }

        public void AddOverlay(ImageSource overlaySrc)
        {
            // Does nothing when the same source is already shown as the overlay.
            if (_overlay == null || _overlay.Source != overlaySrc)
            {
                // The top offset puts the overlay's lower edge level with the image's bottom and
                // then shifts it down 5, while the left offset is the image's x position in the
                // grid minus 5. For example, ImageHeight 32 with an overlay source 16 high gives a
                // top margin of 21.
                var t = ImageHeight - overlaySrc.Height;
                var l = _image.TranslatePoint(new Point(0, 0), _grid).X;
                var th = new Thickness(l - 5, t + 5, 0, 0);
                if (_overlay == null)
                {
                    _overlay = ControlFactories.CreateImage(overlaySrc, 16, 16, th);
                    // Placed in column 0 and positioned by its margin alone, drawn at a fixed 16
                    // by 16 whatever the source size.
                    _overlay.AddToGrid(_grid, 0);
                }
                else if (_overlay.Source != overlaySrc)
                {
                    _overlay.Source = overlaySrc;
                    _overlay.Margin = th;
                }
            }
        }

        public void RemoveOverlay()
        {
            if (_overlay != null)
            {
                // Removes only the overlay; the image and text stay in place.
                _grid.Children.Remove(_overlay);
                _overlay = null;
            }
        }
        #endregion

        #region Image
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageTextButton),
                new UIPropertyMetadata(null, OnImageChanged));

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);

            set => SetValue(ImageProperty, value);
        }

        static void OnImageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
        {
            ((ImageTextButton)obj).SetImage(ev.NewValue as ImageSource);
        }
        #endregion

        #region Text
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ImageTextButton),
                new UIPropertyMetadata(null, OnTextChanged));

        public string Text
        {
            get => (string)GetValue(TextProperty);

            set => SetValue(TextProperty, value);
        }

        static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
        {
            ((ImageTextButton)obj).SetText(ev.NewValue as string);
        }
        #endregion
    }
}
