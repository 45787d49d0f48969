/*
 * Pair of up and down image buttons in a two-cell grid, stacked when vertical and side by side
 * when horizontal. Clicking a button raises MoveUpRequest or MoveDownRequest, and a large mouse
 * move over either button raises DragRequest, leaving the actual moving to subscribers. A parent
 * can hide the button with no valid direction and send keyboard focus to whichever button remains
 * visible.
 */
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Renmerix.Reorder
{
    internal class ReorderZone : UserControl
    {
        #region fields
        readonly Controls.ImageButton _btnUp;
        readonly Controls.ImageButton _btnDown;
        readonly Grid _grid;
        /// <summary>
        /// Row and column definitions are created once and reattached whenever the orientation
        /// changes.
        /// </summary>
        readonly RowDefinition _rowUp;
        readonly RowDefinition _rowDown;
        readonly ColumnDefinition _colUp;
        readonly ColumnDefinition _colDown;
        Orientation _orientation = Orientation.Vertical;
        #endregion fields

        #region public properties

        public Orientation Orientation
        {
            get => _orientation;
            set
            {
                // The early return keeps SetOrientation from re-adding row or column definitions
                // that are already attached.
                if (_orientation == value)
                    return;
                _orientation = value;
                SetOrientation(_orientation);
            }
        }
        #endregion public properties
        #region constructor
        
        public ReorderZone()
        {
            _grid = new Grid();
            _rowUp = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
            _rowDown = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
            _colUp = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            _colDown = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            Content = _grid;
           
            ImageSource? moveUp = ResourceHelper.GetImageSource("MoveUp");
            _btnUp = ControlFactories.CreateImageButton(moveUp, "Move up", imageWidth: 16, imageHeight: 16, click: btnUp_Click);
            _btnUp.ImageMargin = 2;
            _btnUp.BigMouseMove += btn_BigMouseMove;
           
            ImageSource? moveDown = ResourceHelper.GetImageSource("MoveDown");
            _btnDown = ControlFactories.CreateImageButton(moveDown, "Move down", imageWidth: 16, imageHeight: 16, click: btnDown_Click);
            _btnDown.ImageMargin = 2;
            _btnDown.BigMouseMove += btn_BigMouseMove;
            // Builds the default vertical layout; the setter reacts only to changes, so this first
            // call is needed.
            SetOrientation(_orientation);
        }
        
        #endregion constructor

        #region click event handlers

#nullable disable
        private void btnUp_Click(object? sender, RoutedEventArgs e)
        {
            OnMoveUpRequest(EventArgs.Empty);
        }

        private void btnDown_Click(object? sender, RoutedEventArgs e)
        {
            OnMoveDownRequest(EventArgs.Empty);
        }
#nullable restore
        
        private void btn_BigMouseMove(object? sender, MouseEventArgs e)
        {
            OnDragRequest(EventArgs.Empty);
        }

        #endregion click event handlers

        #region public methods

        /// <summary>
        /// The down flag comes first, then up. In vertical layout a hidden button's row drops to
        /// zero height so the other button fills the zone; horizontal layout keeps both columns.
        /// </summary>
        public void SetVisibilityOfControls(bool canMoveDown, bool canMoveUp)
        {
            WpfUtil.SetVisibility(canMoveDown, _btnDown);
            WpfUtil.SetVisibility(canMoveUp, _btnUp);
            if (Orientation == Orientation.Vertical)
            {
                _rowDown.Height = canMoveDown ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
                _rowUp.Height = canMoveUp ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
            }
        }

        public void FocusUp()
        {
            // Falls back to the down button when the up button is hidden, for example on a row
            // that just reached the top, so focus stays on a usable control.
            if (_btnUp.Visibility == Visibility.Visible)
            {
                // Focus is requested only when it is not already held.
                if (!_btnUp.IsKeyboardFocused)                   
                    _btnUp.Focus();
            }
            else
            {
                if (!_btnDown.IsKeyboardFocused)
                    _btnDown.Focus();
            }
        }

        public void FocusDown()
        {
            // Mirrors FocusUp: prefers the down button and falls back to up, as on a row that just
            // reached the bottom.
            if (_btnDown.Visibility == Visibility.Visible)
            {
                if (!_btnDown.IsKeyboardFocused)
                    _btnDown.Focus();
            }
            else
            {
                if (!_btnUp.IsKeyboardFocused)
                    _btnUp.Focus();
            }
        }
        #endregion public methods

        #region private methods
        private void SetOrientation(Orientation orientation)
        {
            // The buttons are removed and re-added so they land in the cells of the new layout.
            _grid.Children.Clear();
            // Reads the field, which the setter and constructor assign before calling.
            if (_orientation == Orientation.Vertical)
            {
                _grid.ColumnDefinitions.Clear();
                _grid.RowDefinitions.Add(_rowUp);
                _grid.RowDefinitions.Add(_rowDown);
                // The up button takes the first cell and the down button the second, one row apart
                // when vertical and one column apart when horizontal.
                WpfUtil.AddToGrid(_btnUp, _grid, 0, 0);
                WpfUtil.AddToGrid(_btnDown, _grid, 0, 1);
            }
            else
            {
                _grid.RowDefinitions.Clear();
                _grid.ColumnDefinitions.Add(_colUp);
                _grid.ColumnDefinitions.Add(_colDown);
                WpfUtil.AddToGrid(_btnUp, _grid, 0, 0);
                WpfUtil.AddToGrid(_btnDown, _grid, 1, 0);
            }
        }
        #endregion private methods

        #region events
        public event EventHandler MoveUpRequest;
        public event EventHandler MoveDownRequest;
        public event EventHandler DragRequest;

        protected virtual void OnMoveUpRequest(EventArgs e)
        {
            MoveUpRequest?.Invoke(this,e);
        }

        protected virtual void OnMoveDownRequest(EventArgs e)
        { 
            MoveDownRequest?.Invoke(this, e);
         }
        protected virtual void OnDragRequest(EventArgs e)
        {
            DragRequest?.Invoke(this, e);
        }
        #endregion events
    }
}
