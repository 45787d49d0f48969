/*
 * Wraps a VirtualCheckArea in a ScrollViewerEx so a long list of check-marked items can scroll.
 * The area is built first, then handed to the scroll viewer, then told that viewer is its scroll
 * owner, and the viewer becomes this control's content. Each public member forwards straight to
 * the area and keeps no state of its own. Item text, check state, images and tooltips come from
 * callbacks the caller sets, and the caller reports changes by calling Refresh or UpdateView. A
 * resize of this control also triggers a refresh of the area.
 */
using Renmerix.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Renmerix.Controls.CheckSelectors
{
    /// <summary>
    /// A control with check marks next to items.
    /// The Background is NormalBackgroundBrush by default.
    /// </summary>
    class VirtualCheckSelector : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the items, draws them and takes keyboard focus; every property below reads and
        /// writes it directly.
        /// </summary>
        readonly VirtualCheckArea _checkArea;
        /// <summary>
        /// Scrolls _checkArea; it is also set as the area's ScrollOwner so the area can report its
        /// scroll extent.
        /// </summary>
        readonly ScrollViewerEx _scrollViewer;

        #endregion

        #region Construction

        public VirtualCheckSelector()
        {
            IsTabStop = false; // focus goes to _checkArea

            _checkArea = new VirtualCheckArea();
            _scrollViewer = ControlFactories.CreateScrollViewerEx(_checkArea);
            // The area needs its scroll owner before it lays out, so that it can update the scroll
            // bars it lives in.
            _checkArea.ScrollOwner = _scrollViewer;
            Content = _scrollViewer;
            // The visible range depends on this control's size, so each resize asks the area to
            // refresh.
            SizeChanged += delegate (object s, SizeChangedEventArgs e)
            {
                _checkArea.Refresh();
            };

            // FindResource throws if the key is missing, so the NormalBackgroundBrush resource
            // must be reachable from this control.
            Background = (Brush)FindResource("NormalBackgroundBrush");
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// resetScroll is passed through, so the area decides whether to move back to the top.
        /// </summary>
        public void Refresh(bool resetScroll = false)
        {
            _checkArea.Refresh(resetScroll);
        }

        public void UpdateView()
        {
            _checkArea.UpdateView();
        }

        /// <summary>
        /// Because this hides UIElement.Focus with new, a call through a base-typed reference still
        /// focuses the wrapper, not the area.
        /// </summary>
        public new void Focus()
        {
            _checkArea.Focus();
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Sets how many items the area shows; the callbacks below are indexed by item position
        /// from 0 to ItemCount - 1.
        /// </summary>
        public int ItemCount
        {
            get { return _checkArea.ItemCount; }
            set { _checkArea.ItemCount = value; }
        }

        public bool UseRadioButtons
        {
            get { return _checkArea.UseRadioButtons; }
            set { _checkArea.UseRadioButtons = value; }
        }

        public Func<int, string> GetItemTextCallback
        {
            get { return _checkArea.GetItemTextCallback; }
            set { _checkArea.GetItemTextCallback = value; }
        }

        public Func<int, string> GetItemFormattedTextCallback
        {
            get { return _checkArea.GetItemFormattedTextCallback; }
            set { _checkArea.GetItemFormattedTextCallback = value; }
        }

        public Func<int, string> GetItemToolTipCallback
        {
            get { return _checkArea.GetItemToolTipCallback; }
            set { _checkArea.GetItemToolTipCallback = value; }
        }

        public Func<int, bool> GetItemCheckedCallback
        {
            get { return _checkArea.GetItemCheckedCallback; }
            set { _checkArea.GetItemCheckedCallback = value; }
        }

        public Action<int, bool> CheckedChangedCallback
        {
            get { return _checkArea.CheckedChangedCallback; }
            set { _checkArea.CheckedChangedCallback = value; }
        }

        public Func<int, ImageSource> GetItemImageCallback
        {
            get { return _checkArea.GetItemImageCallback; }
            set { _checkArea.GetItemImageCallback = value; }
        }

        public Func<int, string> GetItemImageToolTipCallback
        {
            get { return _checkArea.GetItemImageToolTipCallback; }
            set { _checkArea.GetItemImageToolTipCallback = value; }
        }

        public Action<int, bool> MouseDoubleClickCallback
        {
            get { return _checkArea.MouseDoubleClickCallback; }
            set { _checkArea.MouseDoubleClickCallback = value; }
        }

        public bool HasImages
        {
            get { return _checkArea.HasImages; }
            set { _checkArea.HasImages = value; }
        }

        public double ImageWidth
        {
            get { return _checkArea.ImageWidth; }
            set { _checkArea.ImageWidth = value; }
        }

        public double ImageHeight
        {
            get { return _checkArea.ImageHeight; }
            set { _checkArea.ImageHeight = value; }
        }

        #endregion Properties
    }
}
