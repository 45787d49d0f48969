using System.Windows;
using System.Windows.Controls;

internal sealed partial class EnabledMenuItem
{
    /// <summary>
    /// Dims the item's icon while the item is disabled.
    /// </summary>
    private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (Icon is UIElement icon)
        {
            icon.Opacity = IsEnabled ? 1.0 : 0.3;
        }
    }
}
