/*
 * Extends the scroll viewer with left-button drag panning of its content and with timer-driven
 * scrolling near an edge. On initialization it swaps in the RenmerixScrollViewer template and
 * caches its scroll bars and grid, which the background, scroll-change properties and scroll-bar
 * events then use. A press records its point. The first move that passes the 10 by 10 threshold
 * either starts a pan, with the content capturing the mouse, or ends pan detection for that press;
 * release or capture loss ends the pan. Auto-scroll needs InitializeAutoScroll and
 * EnableAutoScroll; AutoScroll calls pick a direction and each tick scrolls.
 */
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Renmerix.Controls
{
    /// <summary>
    /// Scroll viewer with drag panning and edge auto-scroll. It requires the RenmerixScrollViewer
    /// template resource with the PART_HorizontalScrollBar, PART_VerticalScrollBar and PART_Grid
    /// parts.
    /// </summary>
    internal class ScrollViewerEx : ScrollViewer
    {
        /// <summary>
        /// Handed to the timer only by InitializeAutoScroll, so later changes don't reach a timer
        /// that already exists.
        /// </summary>
        public int AutoScrollInterval { get; set; } = 1;

        /// <summary>
        /// Width of the band at each edge of the viewport in which AutoScroll sets a direction.
        /// </summary>
        public int AutoScrollTriggerDistance { get; set; } = 70;

        /// <summary>
        /// Offset change per tick, added or subtracted according to the direction's sign.
        /// </summary>
        public int AutoScrollAmount { get; set; } = 16;

        /// <summary>
        /// Only this axis is tested and scrolled; the other never auto-scrolls.
        /// </summary>
        public Orientation AutoScrollOrientation { get; set; } = Orientation.Vertical;

        private ScrollBar _hScrollBar;
        private ScrollBar _vScrollBar;
        private Grid _grid;
        /// <summary>
        /// Kept so a brush set before the template parts exist can be applied to the grid in
        /// OnInitialized.
        /// </summary>
        private Brush _backgroundBrush;

        /// <summary>
        /// Set on each press and cleared once the move threshold is crossed, so the pan check runs
        /// at most once per press.
        /// </summary>
        private Point? _ptStartMove;

        protected override void OnInitialized(EventArgs e)
        {
            if (WpfUtil.IsDesignMode())
            {
                return;
            }

            // FindResource throws if the resource is missing; ApplyTemplate builds the tree now so
            // that FindName below can return the parts.
            Template = (ControlTemplate)FindResource("RenmerixScrollViewer");
            ApplyTemplate();

            _hScrollBar = (ScrollBar)Template.FindName("PART_HorizontalScrollBar", this);
            _vScrollBar = (ScrollBar)Template.FindName("PART_VerticalScrollBar", this);

            // Preview presses on either bar are re-raised as this control's own events.
            _hScrollBar.PreviewMouseDown += (sender, e1) => OnHScrollBarPreviewMouseDown(e1);
            _vScrollBar.PreviewMouseDown += (sender, e1) => OnVScrollBarPreviewMouseDown(e1);

            _grid = (Grid)Template.FindName("PART_Grid", this);
            if (_backgroundBrush != null)
            {
                _grid.Background = _backgroundBrush;
            }

            base.OnInitialized(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _ptStartMove = e.GetPosition(this);
            // Reset per press, so WasPanned read after the release tells whether this press
            // scrolled the view.
            WasPanned = false;

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point pt = e.GetPosition(this);
                if (IsPanning)
                {
                    Pan(pt);
                }
                else if (_ptStartMove.HasValue &&
                    ControlsUtil.IsBigMouseMove(pt, _ptStartMove.Value, 10, 10))
                {
                    // Cleared even when no pan starts, so a press that began off the content or on
                    // content that fits never starts panning later in the same drag.
                    _ptStartMove = null;

                    if (CanStartPan(pt))
                    {
                        StartPan(pt);
                    }
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (IsPanning)
            {
                FinishPan();
            }

            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // A capture lost before the release, e.g. on window deactivation, also ends the pan.
            if (IsPanning)
            {
                FinishPan();
            }

            base.OnLostMouseCapture(e);
        }

        public Brush InnerBackground
        {
            get => _backgroundBrush;
            set
            {
                _backgroundBrush = value;
                // Before OnInitialized the grid doesn't exist yet, and the stored brush is applied
                // there instead.
                if (_grid != null)
                {
                    _grid.Background = _backgroundBrush;
                }
            }
        }

        /// <summary>
        /// These four properties use the template's scroll bars, which are set only in
        /// OnInitialized; before that the fields are null.
        /// </summary>
        public double HorizontalSmallChange
        {
            get => _hScrollBar.SmallChange;
            set => _hScrollBar.SmallChange = value;
        }

        public double HorizontalLargeChange
        {
            get => _hScrollBar.LargeChange;
            set => _hScrollBar.LargeChange = value;
        }

        public double VerticalSmallChange
        {
            get => _vScrollBar.SmallChange;
            set => _vScrollBar.SmallChange = value;
        }

        public double VerticalLargeChange
        {
            get => _vScrollBar.LargeChange;
            set => _vScrollBar.LargeChange = value;
        }

        public void HideScrollBars()
        {
            // Disabled, unlike Hidden, also stops scrolling along both axes.
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        #region Auto-Scroll

        /// <summary>
        /// Null until InitializeAutoScroll runs; Enable and Disable return early without it.
        /// </summary>
        private DispatcherTimer? _tmrAutoScroll;
        /// <summary>
        /// -1 scrolls toward the start, 1 toward the end, and 0 holds still.
        /// </summary>
        private int _autoScrollDirection = 0;

        public event MouseButtonEventHandler? HScrollBarPreviewMouseDown;

        public event MouseButtonEventHandler? VScrollBarPreviewMouseDown;

        protected virtual void OnHScrollBarPreviewMouseDown(MouseButtonEventArgs e)
        {
            HScrollBarPreviewMouseDown?.Invoke(this, e);
        }

        protected virtual void OnVScrollBarPreviewMouseDown(MouseButtonEventArgs e)
        {
            VScrollBarPreviewMouseDown?.Invoke(this, e);
        }

        public void InitializeAutoScroll()
        {
            _tmrAutoScroll = ControlFactories.CreateDispatcherTimer(
                AutoScrollInterval, false, tmrAutoScroll_Tick);
        }

        public void EnableAutoScroll()
        {
            if (_tmrAutoScroll == null)
            {
                return;
            }

            // Starts at 0, so nothing moves until an AutoScroll call places the pointer in an edge
            // band.
            _autoScrollDirection = 0;
            _tmrAutoScroll.IsEnabled = true;
        }

        public void DisableAutoScroll()
        {
            if (_tmrAutoScroll == null)
            {
                return;
            }

            _autoScrollDirection = 0;
            _tmrAutoScroll.IsEnabled = false;
        }

        public void AutoScroll(DragEventArgs e)
        {
            AutoScroll(e.GetPosition(this));
        }

        /// <summary>
        /// Acts only when the content overflows the viewport on the chosen axis. E.g. with viewport
        /// height 400 and distance 70, y 30 gives -1, y 350 gives 1 and y 200 gives 0.
        /// </summary>
        public void AutoScroll(Point pt)
        {
            if (AutoScrollOrientation == Orientation.Vertical)
            {
                if (ExtentHeight > ViewportHeight)
                {
                    if (NumberUtil.IsBetween(
                        pt.Y, 0, AutoScrollTriggerDistance))
                    {
                        _autoScrollDirection = -1;
                    }
                    else if (NumberUtil.IsBetween(pt.Y,
                        ViewportHeight - AutoScrollTriggerDistance, ViewportHeight))
                    {
                        _autoScrollDirection = 1;
                    }
                    else
                    {
                        _autoScrollDirection = 0;
                    }
                }
            }
            else
            {
                if (ExtentWidth > ViewportWidth)
                {
                    if (NumberUtil.IsBetween(
                        pt.X, 0, AutoScrollTriggerDistance))
                    {
                        _autoScrollDirection = -1;
                    }
                    else if (NumberUtil.IsBetween(pt.X,
                        ViewportWidth - AutoScrollTriggerDistance, ViewportWidth))
                    {
                        _autoScrollDirection = 1;
                    }
                    else
                    {
                        _autoScrollDirection = 0;
                    }
                }
            }
        }

        private void tmrAutoScroll_Tick(object? sender, EventArgs e)
        {
            if (_autoScrollDirection == 0)
            {
                return;
            }

            // E.g. offset 100, amount 16 and direction -1 scroll to 84; the scroll viewer keeps
            // the offset within its range.
            if (AutoScrollOrientation == Orientation.Vertical)
            {
                ScrollToVerticalOffset(
                    VerticalOffset + (AutoScrollAmount * _autoScrollDirection));
            }
            else
            {
                ScrollToHorizontalOffset(
                    HorizontalOffset + (AutoScrollAmount * _autoScrollDirection));
            }
        }
        #endregion

        #region Pan

        public bool AllowPan { get; set; }

        public bool IsPanning { get; private set; }

        public bool WasPanned { get; private set; }

        private bool CanStartPan(Point pt)
        {
            // Needs AllowPan, a FrameworkElement as content, content larger than the viewport on
            // either axis, and the content element itself as the object found at the point.
            if (AllowPan && ContentElement != null &&
                (ExtentWidth > ViewportWidth || ExtentHeight > ViewportHeight))
            {
                return WpfUtil.ObjectFromPoint(this, pt) == ContentElement;
            }

            return false;
        }

        private Cursor? _prevCursor;
        private Point _ptStartPan = new Point();

        private void StartPan(Point pt)
        {
            if (IsPanning == false)
            {
                _prevCursor = ContentElement.Cursor;

                _ptStartPan = pt;

                // Capture keeps the moves and the release bubbling from the content to this
                // control while the pointer is outside it.
                ContentElement.CaptureMouse();
                ContentElement.Cursor = Cursors.ScrollAll;

                WasPanned = false;
                IsPanning = true;
            }
        }

        private void Pan(Point pt)
        {
            // Deltas run from the previous move point, not from the press. Offsets move against
            // the pointer so the content follows it; e.g. from (100,100) to (90,120) the
            // horizontal offset grows by 10 and the vertical offset drops by 20.
            double dh = pt.X - _ptStartPan.X;
            double dv = pt.Y - _ptStartPan.Y;

            if (dh != 0)
            {
                ScrollToHorizontalOffset(HorizontalOffset - dh);
            }

            if (dv != 0)
            {
                ScrollToVerticalOffset(VerticalOffset - dv);
            }

            _ptStartPan = pt;
            // Latches true after the first move that actually shifts the point.
            if (WasPanned == false)
            {
                WasPanned = dh != 0 || dv != 0;
            }
        }

        private void FinishPan()
        {
            ContentElement.ReleaseMouseCapture();
            // Restores the cursor that StartPan saved.
            ContentElement.Cursor = _prevCursor;

            IsPanning = false;
        }

        /// <summary>
        /// Null when Content is not a FrameworkElement, which CanStartPan rules out before any pan
        /// starts.
        /// </summary>
        private FrameworkElement ContentElement => Content as FrameworkElement;
        #endregion
    }
}
