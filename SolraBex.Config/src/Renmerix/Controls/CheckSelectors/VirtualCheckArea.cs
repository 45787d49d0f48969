using System;
using System.CodeDom;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls.CheckSelectors
{
    /// <summary>
    /// Virtualized list: it creates controls only for the rows that fit, reuses them when
    /// scrolling, and fetches content per index through the callbacks. Scroll units are items, not
    /// pixels.
    /// </summary>
    internal class VirtualCheckArea : Grid, IScrollInfo
    {
        private const int ITEM_HEIGHT = 20;
        private const int MOUSE_WHEEL_SCROLL_AMOUNT = 1;

        private int _itemCount;
        private int _fromIndex;
        private int _visibleCount;
        private ScrollViewer _scrollOwner;

        public Func<int, bool> GetItemCheckedCallback { get; set; }
        public Func<int, string> GetItemTextCallback { get; set; }
        public Func<int, string> GetItemFormattedTextCallback { get; set; }
        public Func<int, string> GetItemToolTipCallback { get; set; }
        public Action<int, bool> CheckedChangedCallback { get; set; }
        public Func<int, ImageSource> GetItemImageCallback { get; set; }
        public Func<int, string> GetItemImageToolTipCallback { get; set; }
        public Action<int, bool> MouseDoubleClickCallback { get; set; }

        public bool HasImages { get; set; }

        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }

        public bool UseRadioButtons { get; set; }

        public VirtualCheckArea()
        {
            // Once makes Tab enter the area a single time instead of stopping at every visible
            // row.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Once);
        }

        public int ItemCount
        {
            get => _itemCount;
            set
            {
                _itemCount = value;
                // ScrollOwner must be set before ItemCount, because the visible-range calculation
                // reads the owner's height.
                CalculateExtentAndVisibleRange();
            }
        }

        public void Refresh(bool resetScroll = false)
        {
            // Without a size no rows can be worked out, so nothing is built until the control has
            // been laid out.
            if (ActualWidth == 0 || ActualHeight == 0)
            {
                return;
            }

            this.AddGridColumns(GridLength.Auto, GridLength.Auto, new GridLength(1, GridUnitType.Star));
            // All row controls are rebuilt; UpdateView depends on each row holding exactly one
            // toggle and one label.
            Children.Clear();
            RowDefinitions.Clear();

            if (resetScroll)
            {
                _offset.Y = 0;
            }

            // ScrollOwner must already be set here, or this call throws.
            ScrollOwner.InvalidateScrollInfo();

            CalculateExtentAndVisibleRange();

            for (int i = 0; i <= _visibleCount - 1; i++)
            {
                // Rows have a fixed height of ITEM_HEIGHT so that the visible count worked out
                // from the owner height matches the rows drawn.
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(ITEM_HEIGHT), MaxHeight = ITEM_HEIGHT, MinHeight = ITEM_HEIGHT });
                if (HasImages)
                {
                    ControlFactories.CreateImage(null, ImageWidth, ImageHeight, new Thickness(1), HorizontalAlignment.Left).AddToGrid(this, 0, RowDefinitions.Count - 1);
                }

                if (!UseRadioButtons)
                {
                    var cb = ControlFactories.CreateCheckBox(margin: new Thickness(3, 0, 0, 0));
                    cb.MouseDoubleClick += tgl_MouseDoubleClick;
                    cb.AddToGrid(this, 1, RowDefinitions.Count - 1);
                }
                else
                {
                    var rb = ControlFactories.CreateRadioButton(margin: new Thickness(3, 0, 0, 0));
                    rb.MouseDoubleClick += tgl_MouseDoubleClick;
                    rb.AddToGrid(this, 1, RowDefinitions.Count - 1);
                }
                new Label { Height = ITEM_HEIGHT, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, VerticalContentAlignment = VerticalAlignment.Center, Padding = new Thickness(0), Margin = new Thickness(20, 0, 0, 0) }.AddToGrid(this, 2, RowDefinitions.Count - 1);
            }
            UpdateView();
        }

        public void UpdateView()
        {
            for (int i = 0; i <= _visibleCount - 1; i++)
            {
                // Single expects exactly one toggle per row, which the rebuild in Refresh
                // guarantees.
                var tgl = UseRadioButtons ? Children.OfType<RadioButton>().Single(obj => Grid.GetRow(obj) == i)  : (ToggleButton)Children.OfType<CheckBoxEx>().Single(obj => Grid.GetRow(obj) == i);

                // Calculate the value or the value we wanted to represent that is on the different place in the array
                int wantedIndex = i + _fromIndex;

                tgl.Content = string.Empty;
                // Tag stays null while the row is being refilled, so the toggle handlers ignore
                // any change events raised in the meantime.
                tgl.Tag = null;
                tgl.ToolTip = null;

                var val = string.Empty;
                if (GetItemTextCallback != null)
                {
                    val = GetItemTextCallback(wantedIndex);
                    tgl.Content = val.AbbreviateMultilineTextWithEllipsis();
                } 

                if (GetItemToolTipCallback != null)
                {
                    var toolTip = GetItemToolTipCallback(wantedIndex);
                    // When no tooltip is given, the full item text becomes the tooltip, since the
                    // content may be abbreviated.
                    if (toolTip == null && string.IsNullOrEmpty(val) == false)
                    { 
                        toolTip = ControlsUtil.GetMultilineToolTip(val);
                    }
                    if (string.IsNullOrEmpty(toolTip) == false)
                    {
                        tgl.ToolTip = toolTip;
                    }
                }

                if (GetItemCheckedCallback != null)
                {
                    // The handlers are detached while IsChecked is set from the data, so filling a
                    // row is not reported back as a user change.
                    tgl.Checked -= tgl_CheckedUnchecked;
                    // Radio buttons only ever have the Checked handler attached, so Unchecked is
                    // only handled for check boxes.
                    if (tgl is CheckBoxEx)
                    {
                        tgl.Unchecked -= tgl_CheckedUnchecked;
                    }
                    tgl.IsChecked = GetItemCheckedCallback(wantedIndex);
                    tgl.Checked += tgl_CheckedUnchecked;
                    if (tgl is CheckBoxEx)
                    {
                        tgl.Unchecked += tgl_CheckedUnchecked;
                    }
                }

                var label = Children.OfType<Label>().Single(obj => Grid.GetRow(obj) == i);
                if (GetItemFormattedTextCallback != null)
                {
                    label.Content = GetItemFormattedTextCallback(wantedIndex);
                }

                if (HasImages && GetItemImageCallback != null)
                {
                    var img = Children.OfType<Image>().Single(obj => Grid.GetRow(obj) == i);
                    img.Source = GetItemImageCallback(wantedIndex);

                    if (GetItemImageToolTipCallback != null)
                    {
                        img.ToolTip = GetItemImageToolTipCallback(wantedIndex);
                    }
                }

                // Setting Tag last re-enables the handlers and binds the row to its current item
                // index.
                tgl.Tag = wantedIndex;
            }
        }

        private void tgl_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            var tgl = (ToggleButton)sender;
            if (tgl.Tag == null)
            {
                return;
            }
            var index = (int)tgl.Tag;
            // IsChecked.Value assumes the toggle is never in the indeterminate state.
            CheckedChangedCallback?.Invoke(index, tgl.IsChecked.Value);
        }

        private void tgl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var tgl = (ToggleButton)sender;
            if (tgl.Tag == null)
            {
                return;
            }
            var index = (int)tgl.Tag;
            MouseDoubleClickCallback?.Invoke(index, tgl.IsChecked.Value);
        }

        public void Focus()
        {
            UIElement el;
            
            if (!UseRadioButtons)
            {
                el = Children.OfType<CheckBoxEx>().FirstOrDefault();
            } else
            {
                el = Children.OfType<RadioButton>().FirstOrDefault();
            }

            if (el == null)
            {
                return;
            }

            el.Focus();
        }

        #region IScrollInfo
        /// <summary>
        /// Gets or sets a value that indicates whether a Panel can vertically scroll.
        /// </summary>
        /// <returns>
        /// true if a Panel can vertically scroll; otherwise, false. The default value is false.
        /// </returns>
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether a Panel can horizontally scroll.
        /// </summary>
        /// <returns>
        /// true if a Panel can horizontally scroll; otherwise, false. The default value is false.
        /// </returns>
        public bool CanHorizontallyScroll { get; set; }

        /// <summary>
        /// Gets a value that contains the horizontal size of the extent.
        /// </summary>
        /// <returns>
        /// A System.Double that contains the horizontal size of the extent.
        /// </returns>
        public double ExtentWidth => _extent.Width;

        /// <summary>
        /// Gets a value that contains the vertical size of the extent.
        /// </summary>
        /// <returns>
        /// A System.Double that contains the vertical size of the extent.
        /// </returns>
        public double ExtentHeight => _extent.Height;

        /// <summary>
        /// Gets a value that contains the horizontal size of the viewport for this content.
        /// </summary>
        /// <returns>
        /// A System.Double that contains the horizontal size of the viewport.
        /// </returns>
        public double ViewportWidth => _viewport.Width;

        /// <summary>
        /// Gets a value that contains the vertical size of the viewport for this content.
        /// </summary>
        /// <returns>
        /// A System.Double that contains the vertical size of the viewport.
        /// </returns>
        public double ViewportHeight => _viewport.Height;

        /// <summary>
        /// Gets a value that contains the horizontal offset of the scrolled content.
        /// </summary>
        /// <returns>
        /// A System.Double that contains the horizontal offset.
        /// </returns>
        public double HorizontalOffset => _offset.X;

        /// <summary>
        /// Gets a value that contains the vertical offset of the scrolled content.
        /// </summary>
        /// <returns>
        /// A System.Double that contains the vertical offset.
        /// </returns>
        public double VerticalOffset => _offset.Y;

        /// <summary>
        /// Forces content to scroll until the coordinate space of a System.Windows.Media.Visual
        /// object is visible.
        /// </summary>
        /// <param name="visual">
        /// A System.Windows.Media.Visual that becomes visible.
        /// </param><param name="rectangle">
        /// A bounding System.Windows.Rect that identifies the coordinate space to make visible.
        /// </param>
        /// <returns>
        /// A System.Windows.Rect that is visible.
        /// </returns>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Ignoring this function
            return rectangle;
        }

        /// <summary>
        /// Gets or sets an object that controls scrolling behavior in this System.Windows.Controls.ItemsControl.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get => _scrollOwner;
            set
            {
                if (_scrollOwner != null)
                {
                    _scrollOwner.ScrollChanged -= scrollOwner_ScrollChanged;
                }

                _scrollOwner = value;
                // The handler is moved from the previous owner, so UpdateView runs once per scroll
                // of the current owner only.
                if (_scrollOwner != null)
                {
                    _scrollOwner.ScrollChanged += scrollOwner_ScrollChanged;
                }
            }
        }

        private void scrollOwner_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateView();
        }


        /// <summary>
        /// Sets the amount of horizontal offset.
        /// </summary>
        /// <param name="offset">
        /// The degree to which content is horizontally offset from the containing
        /// viewport.
        /// </param>
        public void SetHorizontalOffset(double offset) { }

        /// <summary>
        /// Sets the amount of vertical offset.
        /// </summary>
        /// <param name="offset">
        /// The degree to which content is vertically offset from the containing viewport.
        /// </param>
        public void SetVerticalOffset(double offset)
        {
            if (_offset.Y != offset)
            {
                // When all items fit in the viewport the offset is forced to 0; otherwise it is
                // clamped to the range 0 to extent minus viewport.
                if (offset < 0 || _viewport.Height >= _extent.Height)
                {
                    offset = 0;
                }
                else
                {
                    if (offset + _viewport.Height > _extent.Height)
                    {
                        // For example, 100 items with 10 visible allow offsets from 0 up to 90.
                        offset = _extent.Height - _viewport.Height;
                    }
                }

                _offset.Y = offset;
            }

            _scrollOwner.InvalidateScrollInfo();

            // Used to redraw the ListView component (therefore here the rendering update will get triggered)
            InvalidateArrange();

            CalculateExtentAndVisibleRange();
            UpdateView();
        }

        private Point _offset = new Point(0, 0);
        private Size _extent = new Size(0, 0);
        private Size _viewport = new Size(0, 0);

        /// <summary>
        /// Scrolls down within content by one logical unit.
        /// </summary>
        public void LineDown()
        {
            // One line moves by one item, since offsets count items.
            SetVerticalOffset(VerticalOffset + MOUSE_WHEEL_SCROLL_AMOUNT);
        }

        /// <summary>
        /// Scrolls up within content after a user clicks the up arrow button and moves the mouse wheel
        /// up when the wheel faces away from the user.
        /// </summary>
        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - MOUSE_WHEEL_SCROLL_AMOUNT);
        }

        /// <summary>
        /// Scrolls left within content by one logical unit.
        /// </summary>
        public void LineLeft() { }

        /// <summary>
        /// Scrolls right within content by one logical unit.
        /// </summary>
        public void LineRight() { }

        /// <summary>
        /// Scrolls down within content after a user clicks the down arrow button and moves the mouse
        /// wheel down when the wheel faces the user.
        /// </summary>
        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + MOUSE_WHEEL_SCROLL_AMOUNT);
        }

        /// <summary>
        /// Scrolls up within content after a user clicks the up arrow button and moves the mouse wheel
        /// up when the wheel faces away from the user.
        /// </summary>
        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - MOUSE_WHEEL_SCROLL_AMOUNT);
        }

        /// <summary>
        /// Scrolls left within content after a user clicks the left arrow button or rotates the mouse
        /// wheel left.
        /// </summary>
        public void MouseWheelLeft()
        {
            SetHorizontalOffset(HorizontalOffset - MOUSE_WHEEL_SCROLL_AMOUNT);
        }

        /// <summary>
        /// Scrolls right within content after a user clicks the right arrow button or rotates the mouse
        /// wheel right.
        /// </summary>
        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset + MOUSE_WHEEL_SCROLL_AMOUNT);
        }

        /// <summary>
        /// Scrolls down within content by one page.
        /// </summary>
        public void PageDown()
        {
            // A page moves by the viewport height, which is the number of visible items.
            SetVerticalOffset(VerticalOffset + ViewportHeight);
        }

        /// <summary>
        /// Scrolls up within content by one page.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - ViewportHeight);
        }

        /// <summary>
        /// Scrolls left within content by one page.
        /// </summary>
        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ViewportWidth);
        }

        /// <summary>
        /// Scrolls right within content by one page.
        /// </summary>
        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + ViewportWidth);
        }

        #endregion

        private void CalculateExtentAndVisibleRange()
        {
            CalculateExtent();
            CalculateVisibleRange();
        }

        //Calculate extent based on # of elements
        private void CalculateExtent()
        {
            // The extent is counted in items, not pixels, and its width is always 0.
            _extent = new Size(0, ItemCount);
        }

        private void CalculateVisibleRange()
        {
            //first of all: calculate how many visible items we have in this listview
            _visibleCount = (int)Math.Floor(ScrollOwner.ActualHeight / ITEM_HEIGHT);
            if (_visibleCount > _itemCount)
            {
                _visibleCount = _itemCount;
            }

            //the first visible in the array is now determined by the scrolloffset
            _fromIndex = (int)VerticalOffset; // IMPORTANT: This is the value we need to manipulate to adjust the watched data to get scrolled!

            if ((_fromIndex + _visibleCount) > ItemCount)
            {
                // This keeps the last page full, e.g. with 100 items and 10 visible, the start
                // index is at most 90.
                _fromIndex = ItemCount - _visibleCount;
            }
            _viewport = new Size(0, _visibleCount);
        }

    }
}
