using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls
{
    /// <summary>
    /// Defines a toggle button, that is used like a toolbar button, e.g. in tabs. Content is a TextBlock with an optional
    /// image. The content may be aligned left or top. Different images and forground colors can be defined for checked and
    /// unchecked states. Image size and margin can be modified by properties.
    /// </summary>
    internal class ImageTextToggleButton : ToggleButtonEx
    {
        private readonly Image _image;
        private readonly TextBlock _textBlock;
        private readonly Grid _grid;

        private int _imageMargin;
        private int _textMargin;
        private ImageSource _imgsrcChecked;
        private ImageSource _imgsrcUnchecked;
        private ImageSource _imgsrcHovered;
        private Brush _foregroundChecked = Brushes.Black;
        private Brush _foregroundUnchecked = Brushes.Black;
        private Orientation _orientation;

        public ImageTextToggleButton()
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;
            _grid = new Grid();
            Content = _grid;
            // default image size
            _image = ControlFactories.CreateImage(null, 16, 16, new Thickness(2));
            _image.Stretch = Stretch.Fill;
            // no defaults
            _textBlock = ControlFactories.CreateTextBlock(string.Empty);
            // The template and focus style are looked up by resource key, so the control must be
            // created where "RenmerixToolbarButton" and "RenmerixFocusVisual" resolve, otherwise
            // FindResource throws.
            Template = (ControlTemplate)FindResource("RenmerixToolbarButton");
            FocusVisualStyle = (Style)FindResource("RenmerixFocusVisual");
            Text = string.Empty;
            IsEnabledChanged += control_IsEnabledChanged;
            // Setting Orientation builds the grid content, so it must come after _image and
            // _textBlock exist; without this call the button would show nothing.
            Orientation = Orientation.Horizontal;
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            if(_imgsrcChecked != null)
            {
                _image.Source = _imgsrcChecked;
            }

            _textBlock.Foreground = _foregroundChecked;
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            if(_imgsrcUnchecked != null)
            {
                _image.Source = _imgsrcUnchecked;
            }

            _textBlock.Foreground = _foregroundUnchecked;
            base.OnUnchecked(e);
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            if(_imgsrcHovered != null)
            {
                _image.Source = _imgsrcHovered;
            }

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            // IsChecked is a nullable bool and is cast directly, so a three-state null value would
            // throw here and in the image and foreground setters.
            if((bool)IsChecked)
            {
                // Leaving the hover state falls back to the other image when the one for the
                // current state is missing, so the hover image never stays visible.
                _image.Source = _imgsrcChecked ?? _imgsrcUnchecked;
            }
            else
            {
                _image.Source = _imgsrcUnchecked ?? _imgsrcChecked;
            }

            base.OnMouseLeave(e);
        }

        private void control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Disabled state dims the image to 30% and swaps the text brush; the checked and
            // unchecked foreground brushes are overwritten until they are set again or the state
            // changes.
            _image.Opacity = IsEnabled ? 1.0 : ButtonEx.DisabledButtonOpacity;
            _textBlock.Foreground = (Brush)FindResource(IsEnabled ? "ControlTextBrush" : "DisabledTextBrush");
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

        public int ImageMargin
        {
            get => _imageMargin;

            set
            {
                _imageMargin = value;
                // The margin only goes on the side facing away from the text, left when horizontal
                // and top when vertical; it is applied once, so changing Orientation afterwards
                // keeps the old side.
                _image.Margin = Orientation == Orientation.Horizontal ? new Thickness(_imageMargin, 0, 0, 0) : new Thickness(0, _imageMargin, 0, 0);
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

        public string Text
        {
            get => _textBlock.Text;

            set
            {
                _textBlock.Text = value;
                // The text block collapses when empty so an image-only button is not widened by an
                // empty text column.
                WpfUtil.SetVisibility(!string.IsNullOrEmpty(_textBlock.Text), _textBlock);
            }
        }

        /// <summary>
        /// Image is left, text is right when Orientation is set to Horizontal.
        /// Image is on top, text at bottom when Orientation is set to Vertical.
        /// </summary>
        public Orientation Orientation
        {
            get => _orientation;

            set
            {
                _orientation = value;
                InitializeContent();
            }
        }

        public double FontSize
        {
            get => _textBlock.FontSize;

            set => _textBlock.FontSize = value;
        }

        public ImageSource CheckedImage
        {
            get => _imgsrcChecked;

            set
            {
                _imgsrcChecked = value;
                if ((bool)IsChecked)
                {
                    _image.Source = _imgsrcChecked;
                }

                // The image stays hidden until at least one of the three image sources is set.
                WpfUtil.SetVisibility(HasImage, _image);
            }
        }

        public ImageSource UncheckedImage
        {
            get => _imgsrcUnchecked;

            set
            {
                _imgsrcUnchecked = value;
                if (!(bool)IsChecked)
                {
                    _image.Source = _imgsrcUnchecked;
                }

                WpfUtil.SetVisibility(HasImage, _image);
            }
        }

        public ImageSource HoveredImage
        {
            get => _imgsrcHovered;

            set
            {
                _imgsrcHovered = value;
                WpfUtil.SetVisibility(HasImage, _image);
            }
        }

        public Brush CheckedForeground
        {
            get => _foregroundChecked;

            set
            {
                _foregroundChecked = value;
                // Text is only recoloured while the matching state is active; checking or unchecking
                // the control applies the brush of the new state.
                if ((bool)IsChecked && _textBlock != null)
                {
                    _textBlock.Foreground = _foregroundChecked;
                }
            }
        }

        public Brush UncheckedForeground
        {
            get => _foregroundUnchecked;

            set
            {
                _foregroundUnchecked = value;
                if (!(bool)IsChecked && _textBlock != null)
                {
                    _textBlock.Foreground = _foregroundUnchecked;
                }
            }
        }

        private bool HasImage => _imgsrcChecked != null || _imgsrcUnchecked != null || _imgsrcHovered != null;

        private void InitializeContent()
        {
            // Rebuilds the grid from scratch so switching orientation does not leave the old rows,
            // columns or children behind.
            _grid.ColumnDefinitions.Clear();
            _grid.RowDefinitions.Clear();
            _grid.Children.Clear();

            if(_orientation == Orientation.Horizontal)
            {
                WpfUtil.AddGridColumns(_grid, new GridLength[] { GridLength.Auto, new GridLength(1, GridUnitType.Star) });
                _image.HorizontalAlignment = HorizontalAlignment.Left;
                _image.VerticalAlignment = VerticalAlignment.Center;
                _textBlock.TextAlignment = System.Windows.TextAlignment.Left;
                WpfUtil.AddToGrid(_image, _grid, 0, 0, 1, 1);
                WpfUtil.AddToGrid(_textBlock, _grid, 1, 0, 1, 1);
            }
            else
            {
                _image.HorizontalAlignment = HorizontalAlignment.Center;
                _image.VerticalAlignment = VerticalAlignment.Top;
                // Vertical layout resets the image margin to 2 on all sides, replacing any
                // ImageMargin set before.
                _image.Margin = new Thickness(2);
                _textBlock.TextAlignment = System.Windows.TextAlignment.Center;
                WpfUtil.AddGridRows(_grid, new GridLength[] { GridLength.Auto, new GridLength(1, GridUnitType.Star) });
                WpfUtil.AddToGrid(_image, _grid, 0, 0, 1, 1);
                WpfUtil.AddToGrid(_textBlock, _grid, 0, 1, 1, 1);
            }
        }
    }
}
