/*
 * A toolbar button whose whole content is one 16-by-16 image stretched to fill its set size. The
 * Image, ImageWidth, ImageHeight and ImageMargin properties read and write that image directly.
 * The image's opacity follows IsEnabled, dropping to DisabledButtonOpacity while the button is
 * disabled. The template and focus visual are looked up by resource key in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renmerix.Util;

namespace Renmerix.Controls
{
    /// <summary>
    /// Toolbar button showing only an image, dimmed while disabled.
    /// </summary>
    internal class ImageButton : ButtonEx
    {
        readonly Image _image;
        int _imageMargin;

        public ImageButton()
        {
            _image = ControlFactories.CreateImage(null, 16, 16);
            _image.Stretch = Stretch.Fill;
            Content = _image;
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
            // FindResource throws when a key is not found, so both resources must be reachable
            // when the button is constructed.
            Template = (ControlTemplate)FindResource("RenmerixToolbarButton");
            FocusVisualStyle = (Style)FindResource("RenmerixFocusVisual");

            // Only the image is dimmed; the rest of the template keeps its look.
            IsEnabledChanged += (s, e) => _image.Opacity = IsEnabled ? 1 : DisabledButtonOpacity;
        }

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

        /// <summary>
        /// Space kept around the image on every side.
        /// </summary>
        public int ImageMargin
        {
            get => _imageMargin;
            set
            {
                _imageMargin = value;
                // A margin of 4 adds 4 units on every side, so a 16-unit image then takes up 24
                // units.
                _image.Margin = new Thickness(_imageMargin);
            }
        }
    }
}
