// Stand-in for the outside Renmerix.CSContracts.Util.WpfUtil (WPF layout, visibility, text and window helpers): called members only.
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Renmerix.CSContracts.Util
{
    public static partial class WpfUtil
    {
        #region Grid layout

        /// <summary>
        /// Places the element in the given cell of the grid and adds it to the grid's children.
        /// </summary>
        public static void AddToGrid(this UIElement element, Grid grid, int column = 0, int row = 0, int columnSpan = 1, int rowSpan = 1)
        {
            Grid.SetColumn(element, column);
            Grid.SetRow(element, row);
            Grid.SetColumnSpan(element, Math.Max(1, columnSpan));
            Grid.SetRowSpan(element, Math.Max(1, rowSpan));
            grid.Children.Add(element);
        }

        /// <summary>
        /// Sets the grid's columns: those it had are replaced.
        /// </summary>
        public static void AddGridColumns(this Grid grid, params GridLength[] widths)
        {
            grid.ColumnDefinitions.Clear();
            foreach (GridLength width in widths)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
            }
        }

        /// <summary>
        /// Sets the grid's rows: those it had are replaced.
        /// </summary>
        public static void AddGridRows(this Grid grid, params GridLength[] heights)
        {
            grid.RowDefinitions.Clear();
            foreach (GridLength height in heights)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
            }
        }

        /// <summary>
        /// Appends one auto-sized row.
        /// </summary>
        public static void AddGridRow(this Grid grid)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        #endregion

        #region Visibility

        public static void SetVisibility(bool visible, params UIElement[] elements)
        {
            if (elements == null)
            {
                return;
            }
            foreach (UIElement element in elements)
            {
                if (element != null)
                {
                    element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region Tree and design time

        public static bool IsDesignMode()
        {
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }

        /// <summary>
        /// The nearest ancestor of the given type in the visual (or else logical) tree; null if none.
        /// </summary>
        public static T FindParentByType<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject current = child;
            while (current != null)
            {
                current = current is Visual || current is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(current) ?? LogicalTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
                if (current is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The topmost element hit at the point, relative to the reference visual.
        /// </summary>
        public static DependencyObject ObjectFromPoint(Visual reference, Point point)
        {
            HitTestResult result = VisualTreeHelper.HitTest(reference, point);
            return result?.VisualHit;
        }

        #endregion

        #region Text

        /// <summary>
        /// Removes the access-key underscores WPF uses for mnemonics; a doubled underscore stays as one.
        /// </summary>
        public static string RemoveMnemonic(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return text.Replace("__", "\u0001").Replace("_", string.Empty).Replace("\u0001", "_");
        }

        public static FormattedText FormatText(string text, Typeface typeface, double fontSize, bool isBold, Brush brush)
        {
            if (isBold)
            {
                typeface = new Typeface(typeface.FontFamily, typeface.Style, FontWeights.Bold, typeface.Stretch);
            }
            return new FormattedText(text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                typeface, fontSize, brush, 1.0);
        }

        public static FormattedText FormatText(string text, string fontName, double fontSize, bool isBold, Brush brush)
        {
            return FormatText(text, new Typeface(fontName), fontSize, isBold, brush);
        }

        /// <summary>
        /// Text limited to the given box: trimmed with an ellipsis where it does not fit.
        /// </summary>
        public static FormattedText FormatText(string text, Typeface typeface, double fontSize, bool isBold, bool isUnderlined,
            double maxWidth, double maxHeight, TextAlignment alignment, Brush brush)
        {
            FormattedText formattedText = FormatText(text, typeface, fontSize, isBold, brush);
            formattedText.MaxTextWidth = Math.Max(1, maxWidth);
            formattedText.MaxTextHeight = Math.Max(1, maxHeight);
            formattedText.TextAlignment = alignment;
            formattedText.Trimming = TextTrimming.CharacterEllipsis;
            if (isUnderlined)
            {
                formattedText.SetTextDecorations(TextDecorations.Underline);
            }
            return formattedText;
        }

        #endregion

        #region Items, images, clipboard and data objects

        /// <summary>
        /// Sorts the items control's view by the property; a null direction removes the sorting.
        /// </summary>
        public static void SortItemsControl(ItemsControl itemsControl, string propertyName, ListSortDirection? direction)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(itemsControl.ItemsSource ?? itemsControl.Items);
            if (view == null)
            {
                return;
            }
            using (view.DeferRefresh())
            {
                view.SortDescriptions.Clear();
                if (direction.HasValue)
                {
                    view.SortDescriptions.Add(new SortDescription(propertyName, direction.Value));
                }
            }
        }

        public static ImageSource UriToImageSource(string uri)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(uri, UriKind.RelativeOrAbsolute);
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            if (image.CanFreeze)
            {
                image.Freeze();
            }
            return image;
        }

        public static void CopyToClipboard(this string text)
        {
            Clipboard.SetText(text ?? string.Empty);
        }

        /// <summary>
        /// The data of type <typeparamref name="T"/> in the data object; default when there is none or it cannot be read.
        /// </summary>
        public static T SafeGetFromDataObject<T>(this IDataObject dataObject)
        {
            try
            {
                if (dataObject != null && dataObject.GetDataPresent(typeof(T)))
                {
                    return (T)dataObject.GetData(typeof(T));
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (InvalidCastException)
            {
            }
            return default;
        }

        #endregion

        #region Windows

        /// <summary>
        /// Moves the window to the centre of its owner (or of the screen's work area when it has none).
        /// </summary>
        public static void CenterOwner(Window window)
        {
            Rect area = window.Owner != null
                ? new Rect(window.Owner.Left, window.Owner.Top, window.Owner.ActualWidth, window.Owner.ActualHeight)
                : SystemParameters.WorkArea;
            window.Left = area.Left + (area.Width - window.ActualWidth) / 2;
            window.Top = area.Top + (area.Height - window.ActualHeight) / 2;
        }

        public static void RemoveWindowMinimizeButton(Window window)
        {
            WindowStyleUtil.RemoveStyle(window, WindowStyleUtil.WS_MINIMIZEBOX);
        }

        public static void RemoveWindowMaximizeButton(Window window)
        {
            WindowStyleUtil.RemoveStyle(window, WindowStyleUtil.WS_MAXIMIZEBOX);
        }

        #endregion
    }
}
