/*
 * An IconTextControl whose frame takes its background and border brushes from resources, has a
 * one-unit border and five units of padding, and shows an icon looked up by key.
 */
using System.Windows;
using System.Windows.Media;

internal sealed class StyledPanel : IconTextControl
{
    // Ctor
    public StyledPanel()
    {
        Frame.Background = (Brush)FindResource(ResourceLookup.GetString(-1159785925));
        Frame.BorderBrush = (Brush)FindResource(ResourceLookup.GetString(-1159785955));
        Frame.BorderThickness = new Thickness(1);
        Frame.Padding = new Thickness(5);
        SetIcon(StyleLookup.GetImage(ResourceLookup.GetString(-1159787538)));
    }
}
