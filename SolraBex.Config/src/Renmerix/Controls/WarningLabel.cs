/*
 * A preset image label for warnings: a bordered box with one unit of border and five of padding,
 * info brushes from resources, and the run warning status image.
 */
using System.Windows;
using System.Windows.Media;

namespace Renmerix.Controls
{
    internal class WarningLabel : ImageLabel
    {
        public WarningLabel()
        {
            // FindResource throws if either brush key cannot be found from this control.
            this.Border.Background = (Brush)this.FindResource("InfoBackgroundBrush");
            this.Border.BorderBrush = (Brush)this.FindResource("InfoBorderBrush");
            this.Border.BorderThickness = new Thickness(1.0);
            this.Border.Padding = new Thickness(5.0);
            this.Image = Renmerix.Util.ResourceHelper.GetImageSource("StatusBar/RunWarning");
        }
    }
}
