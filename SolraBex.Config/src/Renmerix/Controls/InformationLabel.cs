/*
 * Image label shown as an info notice, with the "Info" image, a background and border brush looked
 * up by resource key, a 1-unit border and 5-unit padding.
 */
using System.Windows;
using System.Windows.Media;
using Renmerix.Util;

namespace Renmerix.Controls
{
    internal class InformationLabel : ImageLabel
    {
        public InformationLabel()
        {
            Image = ResourceHelper.GetImageSource("Info");
            Border.Background = (Brush)FindResource("InfoBackgroundBrush");
            Border.BorderBrush = (Brush)FindResource("InfoBorderBrush");
            Border.BorderThickness = new Thickness(1);
            Border.Padding = new Thickness(5);
        }
    }
}
