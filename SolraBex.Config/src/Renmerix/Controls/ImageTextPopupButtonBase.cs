/*
 * An abstract toggle button whose checked state drives a popup. Checking calls ShowPopup,
 * unchecking calls HidePopup, and subclasses supply both and call HandlePopupClosed when their
 * popup closes. The content is a grid with a dock panel holding the image and text in a star
 * column, and a downward triangle arrow in an auto column. Orientation chooses how the image and
 * text are docked. Disabling dims the image and arrow together and switches the text brush.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls
{
    abstract class ImageTextPopupButtonBase : ToggleButton
    {
        readonly Image _image;
        protected readonly TextBlock _textBlock;
        readonly Path _arrow;
        readonly DockPanel _panel;

        int _imageMargin;
        int _textMargin;
        int _arrowMargin;

        Orientation _orientation;

        /// <summary>
        /// Raised through OnPopupOpening, which subclasses call; they decide what a set Cancel flag
        /// prevents.
        /// </summary>
        public event CancelEventHandler? PopupOpening;

        protected virtual void OnPopupOpening(CancelEventArgs e)
        {
            PopupOpening?.Invoke(this, e);
        }

        /// <summary>
        /// Lazy, so each geometry is parsed once on first use and shared by every instance. The
        /// small triangle is 8 wide and 4 high, and the large one is 12 by 6.
        /// </summary>
        static readonly Lazy<Geometry> SmallArrowGeometry = new Lazy<Geometry>(() => Geometry.Parse(@"M0,0 L8,0 L4,4 Z"));
        static readonly Lazy<Geometry> LargeArrowGeometry = new Lazy<Geometry>(() => Geometry.Parse(@"M0,0 L12,0 L6,6 Z"));

        public abstract void ShowPopup();

        public abstract void HidePopup();

        public ImageTextPopupButtonBase()
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;
            Template = (ControlTemplate)FindResource(@"RenmerixToolbarButton");
            FocusVisualStyle = (Style)FindResource("RenmerixFocusVisual");

            _image = new Image
            {
                Stretch = Stretch.Fill,
                StretchDirection = StretchDirection.DownOnly
            };

            _textBlock = ControlFactories.CreateTextBlock(string.Empty);

            _arrow = new Path
            {
                Data = SmallArrowGeometry.Value,
                Fill = (Brush)FindResource("GlyphBrush"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            // Gives the arrow a margin of 2 on the left and 5 on the right.
            ArrowMargin = 5;

            // Orientation is not assigned in the constructor, so the field reads Horizontal while
            // docking stays at the DockPanel defaults until Orientation is set.
            _panel = ControlFactories.CreateDockPanel();
            _panel.Children.Add(_image);
            _panel.Children.Add(_textBlock);

            var grid = new Grid();
            // The image and text take all remaining width, and the arrow column is only as wide as
            // the arrow.
            grid.AddGridColumns(new GridLength(1, GridUnitType.Star), GridLength.Auto);
            _panel.AddToGrid(grid, 0);
            _arrow.AddToGrid(grid, 1);

            Content = grid;

            IsEnabledChanged += control_IsEnabledChanged;
        }

        /// <summary>
        /// Unchecks only when the pointer is not over this button or its content. Otherwise the
        /// button's own click decides the checked state.
        /// </summary>
        protected void HandlePopupClosed()
        {
            if (!IsMouseOver)
                IsChecked = false;
        }

        void control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Disabled elements are drawn at 30 percent opacity.
            const double opacity = 0.3;

            _image.Opacity = IsEnabled ? 1 : opacity;
            _textBlock.Foreground = IsEnabled
                ? (Brush)FindResource(@"ControlTextBrush")
                : (Brush)FindResource(@"DisabledTextBrush");
            // Copies the image's opacity so the arrow always dims and restores with it.
            _arrow.Opacity = _image.Opacity;
        }

        #region Events

        protected override void OnChecked(RoutedEventArgs e)
        {
            // The popup is shown before base.OnChecked raises Checked, so Checked handlers run
            // with the popup already requested.
            ShowPopup();
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            // Likewise hides the popup before Unchecked handlers run.
            HidePopup();
            base.OnUnchecked(e);
        }
        #endregion

        #region Properties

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

        public string Text
        {
            get => _textBlock.Text;
            set => _textBlock.Text = value;
        }

        public int ImageMargin
        {
            get => _imageMargin;

            set
            {
                _imageMargin = value;
                // Uses the orientation at the time of setting, so set Orientation first. For
                // example, ImageMargin 3 gives a left margin of 3 when horizontal and a top margin
                // of 3 when vertical.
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
                // For example, TextMargin 5 gives margins of 5, 2, 5, 2 when horizontal and 2, 5,
                // 2, 0 when vertical.
                _textBlock.Margin = Orientation == Orientation.Horizontal
                    ? new Thickness(_textMargin, 2, _textMargin, 2)
                    : new Thickness(2, _textMargin, 2, 0);
            }
        }

        public int ArrowMargin
        {
            get => _arrowMargin;

            set
            {
                _arrowMargin = value;
                _arrow.Margin = new Thickness(2, 0, _arrowMargin, 0);
            }
        }

        public Brush ArrowFill
        {
            get => _arrow.Fill;
            set => _arrow.Fill = value;
        }

        /// <summary>
        /// Write-only; it swaps the arrow between the two shared geometries.
        /// </summary>
        public bool UseLargeArrow
        {
            set => _arrow.Data = value ? LargeArrowGeometry.Value : SmallArrowGeometry.Value;
        }

        public double FontSize
        {
            get => _textBlock.FontSize;
            set => _textBlock.FontSize = value;
        }

        public bool Wrap
        {
            get => _textBlock.TextWrapping == TextWrapping.Wrap;
            set => _textBlock.TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        public bool Ellipsis
        {
            get => _textBlock.TextTrimming == TextTrimming.CharacterEllipsis;
            set => _textBlock.TextTrimming = value ? TextTrimming.CharacterEllipsis : TextTrimming.None;
        }

        public Orientation Orientation
        {
            get => _orientation;
            set
            {
                _orientation = value;
                // Horizontal puts the image at the left with left-aligned text; vertical stacks
                // the image above centred text.
                if (_orientation == Orientation.Horizontal)
                {
                    DockPanel.SetDock(_image, Dock.Left);
                    DockPanel.SetDock(_textBlock, Dock.Right);
                    _textBlock.TextAlignment = TextAlignment.Left;
                }
                else
                {
                    DockPanel.SetDock(_image, Dock.Top);
                    DockPanel.SetDock(_textBlock, Dock.Bottom);
                    _textBlock.TextAlignment = TextAlignment.Center;
                }
            }
        }
        #endregion
    }

}
