using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Controls
{
    /// <summary>
    /// Combo box with the library's focus visual, centred vertically in its cell.
    /// </summary>
    internal class ComboBoxEx : ComboBox
    {
        public ComboBoxEx()
        {
            FocusVisualStyle = (Style)FindResource("RenmerixFocusVisual");
            VerticalAlignment = VerticalAlignment.Center;
        }
    }
}
