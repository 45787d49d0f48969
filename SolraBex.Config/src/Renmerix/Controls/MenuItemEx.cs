/*
 * Menu item whose icon is an Image built from an ImageSource. The icon is dimmed to 30% opacity
 * while the item is disabled, and the header can be set as plain text or as a width-capped text
 * block.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls
{
    /// <summary>
    /// A menu item with an icon. This is just a normal image.
    /// </summary>
    internal class MenuItemEx : MenuItem
    {
        public MenuItemEx()
        {
            IsEnabledChanged += menuItem_IsEnabledChanged;
        }

        public ImageSource IconSource
        {
            get
            {
                if(Icon == null)
                {
                    return null;
                }

                // The cast assumes Icon holds an Image, as IconSource's setter creates; an Icon of
                // another type set elsewhere makes this throw.
                return ((Image)Icon).Source;
            }

            set
            {
                if(value is System.Windows.Media.Imaging.BitmapSource bitmap)
                {
                    // Bitmaps are sized by their pixel counts, so a 32×32 pixel bitmap gets a
                    // 32×32 image even if its DPI gives it a different size in device-independent
                    // units.
                    Icon = ControlFactories.CreateImage(bitmap, bitmap.PixelWidth, bitmap.PixelHeight);
                }
                else
                {
                    if(value != null)
                    {
                        // Other sources, such as drawings, have no pixel size and use their Width
                        // and Height instead.
                        Icon = ControlFactories.CreateImage(value, value.Width, value.Height);
                    }
                    else
                    {
                        Icon = null;
                    }
                }
            }
        }

        private void menuItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // change icon opacity if disabled
            if(Icon != null)
            {
                ((Image)Icon).Opacity = IsEnabled ? 1.0 : 0.3;
            }
        }

        public void SetHeader(string header, bool useMnemonic = true)
        {
            // With useMnemonic false the header passes through WpfUtil.RemoveMnemonic before it is
            // shown.
            Header = useMnemonic ? header : WpfUtil.RemoveMnemonic(header);
        }

        public void SetHeader(string header, double maxWidth, bool useMnemonic = true)
        {
            if(!useMnemonic)
            {
                header = WpfUtil.RemoveMnemonic(header);
            }

            // The text block's MaxWidth caps the header's width instead of letting a long header
            // widen the menu.
            TextBlockEx textBlock = ControlFactories.CreateTextBlockEx(header);
            textBlock.MaxWidth = maxWidth;
            Header = textBlock;
        }
    }
}
