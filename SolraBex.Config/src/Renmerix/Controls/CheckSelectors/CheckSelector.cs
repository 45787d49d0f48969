using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls.CheckSelectors
{
    /// <summary>
    /// An option selector that displays a stacked series of check boxes
    /// </summary>
    internal class CheckSelector : UserControl
    {
        /// <summary>
        /// Lays out one row per item in a two-column grid, with an optional image in column 0 and
        /// the check box in column 1, all inside a scroll viewer and border.
        /// </summary>
        private readonly ScrollViewerEx _scrollViewer;
        private readonly Border _border;
        private readonly Grid _grid;
        private List<CheckBoxEx> _checkBoxes = new List<CheckBoxEx>();
        private Thickness _checkMargin = new Thickness(5, 0, 0, 0);

        /// <summary>
        /// Gets or sets whether this instance is required.  Affects validation
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Gets or sets a fixed height value to use for all the rows.  Defaults to auto
        /// </summary>
        public int? RowHeight { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckSelector"/> class.
        /// </summary>
        public CheckSelector()
        {
            _grid = new Grid();
            _grid.AddGridColumns(GridLength.Auto, new GridLength(1, GridUnitType.Star));
            _scrollViewer = ControlFactories.CreateScrollViewerEx(_grid, false, new Thickness(1));
            _border = ControlFactories.CreateBorder(_scrollViewer, "NormalBackgroundBrush", "NormalBorderBrush", cornerRadius: new CornerRadius(2));
            Content = _border;
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="isSelected"></param>
        /// <param name="additionalText"></param>
        /// <param name="image"></param>
        public void AddItem(string text, bool isSelected = false, string additionalText = null, ImageSource image = null)
        {
            // RowHeight is read when each item is added, so setting it later does not change rows
            // that already exist.
            _grid.RowDefinitions.Add(new RowDefinition { Height = RowHeight.HasValue ? new GridLength(RowHeight.Value) : GridLength.Auto });
            // The check box Tag holds the bare text without the additional text, and that Tag is
            // the key used by the events and by SelectedItems.
            var cb = ControlFactories.CreateCheckBox(ControlFactories.CreateTextBlock(text + (string.IsNullOrWhiteSpace(additionalText) ? string.Empty : " " + additionalText), new Thickness(3)), isSelected, _checkMargin, text, checkedCallback: checkBox_Checked, uncheckedCallback: checkBox_Unchecked);
            _checkBoxes.Add(cb);
            // The row index is the row just added, so the check box and its image share a row.
            cb.AddToGrid(_grid, 1, _grid.RowDefinitions.Count - 1);
            if (image != null)
            {
                // The image is sized from the image source's own Width and Height.
                ControlFactories.CreateImage(image, image.Width, image.Height, new Thickness(0, 0, 3, 0), HorizontalAlignment.Left).AddToGrid(_grid, 0, _grid.RowDefinitions.Count - 1);
            }
        }

        /// <summary>
        /// Adds the items.
        /// </summary>
        /// <param name="items">The items.</param>
        public void AddItems(IEnumerable<string> items)
        {
            foreach (var item in items)
            {
                AddItem(item);
            }
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // The events report the Tag text, so two items with the same text cannot be told
            // apart.
            OnItemSelected(((CheckBoxEx)sender).Tag as string);
        }

        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            OnItemUnselected(((CheckBoxEx)sender).Tag as string);
        }

        /// <summary>
        /// Raises the <see cref="E:ItemSelected" /> event.
        /// </summary>
        /// <param name="e">The <see cref="StringEventArgs"/> instance containing the event data.</param>
        protected virtual void OnItemSelected(StringEventArgs e)
        {
            ItemSelected?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:ItemSelected" /> event.
        /// </summary>
        /// <param name="str">The string.</param>
        protected virtual void OnItemSelected(string str)
        {
            OnItemSelected(new StringEventArgs(str));
        }

        /// <summary>
        /// Raises the <see cref="E:ItemUnselected" /> event.
        /// </summary>
        /// <param name="e">The <see cref="StringEventArgs"/> instance containing the event data.</param>
        protected virtual void OnItemUnselected(StringEventArgs e)
        {
            ItemUnselected?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:ItemUnselected" /> event.
        /// </summary>
        /// <param name="str">The string.</param>
        protected virtual void OnItemUnselected(string str)
        {
            OnItemUnselected(new StringEventArgs(str));
        }

        /// <summary>
        /// Adds an event handler for the <see cref="ItemSelected"/>
        /// </summary>
        public event StringEventHandler ItemSelected;

        /// <summary>
		/// Adds an event handler for the <see cref="ItemUnselected" />
	    /// </summary>
        public event StringEventHandler ItemUnselected;

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Rows, children and the check-box list are all reset together so that check box
            // indexes keep matching their rows.
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            _checkBoxes = new List<CheckBoxEx>();
        }

        /// <summary>
        /// Selects all.
        /// </summary>
        public void SelectAll()
        {
            foreach (var cb in _checkBoxes)
            {
                // Only boxes that are unchecked are changed, so ItemSelected fires once for each
                // box that actually changes.
                if (cb.IsChecked == false)
                {
                    cb.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Unselects all.
        /// </summary>
        public void UnselectAll()
        {
            foreach (var cb in _checkBoxes)
            {
                if (cb.IsChecked == true)
                {
                    cb.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Gets the selected items.
        /// </summary>
        /// <value>
        /// The selected items.
        /// </value>
        public List<string> SelectedItems
        {
            get
            {
                var toReturn = new List<string>();
                foreach (var cb in _checkBoxes)
                {
                    if (cb.IsChecked == true)
                    {
                        toReturn.Add((string)cb.Tag);
                    }
                }
                return toReturn;
            }
            set
            {
                foreach (var cb in _checkBoxes)
                {
                    var text = cb.Tag.ToString();
                    // Every box is set from the list, so items that are not in the list are
                    // unchecked; a null list throws here.
                    cb.IsChecked = value.Contains<string>(text);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected indexes.
        /// </summary>
        /// <value>
        /// The selected indexes.
        /// </value>
        public List<int> SelectedIndexes
        {
            get
            {
                var toReturn = new List<int>();
                for (int i = 0; i <= _checkBoxes.Count - 1; i++)
                {
                    if (_checkBoxes[i].IsChecked == true)
                    {
                        toReturn.Add(i);
                    }
                }
                return toReturn;
            }
            set
            {
                for (int i = 0; i <= _checkBoxes.Count - 1; i++)
                {
                    // Unlike SelectedItems, this only checks the given indexes and leaves the
                    // other boxes as they were.
                    if (value.Contains(i))
                    {
                        _checkBoxes[i].IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the specified field name.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
		/// <returns>
		/// <c>true</c> if valid, <c>false</c> otherwise.
		/// </returns>
        public bool Validate(string fieldName)
        {
            // Validation uses the checked items, so a required selector with no items also fails.
            if (IsRequired && SelectedItems.IsListNullOrEmpty())
            {
                Focus();
                MessageBoxHelper.ErrorMessageBox("At least one " + fieldName + " has to be selected.", this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Focus
        /// </summary>
        public new void Focus()
        {
            // Focus goes to the first check box when there is one; an empty list focuses the
            // control itself.
            if (HasItems)
            {
                _checkBoxes.First().Focus();
            }
            else
            {
                base.Focus();
            }
        }

        /// <summary>
        /// Has Items
        /// </summary>
        public bool HasItems => _checkBoxes.IsListNullOrEmpty() == false;

        /// <summary>
        /// Setter to show border around list
        /// </summary>
        public bool ShowBorder
        {
            set
            {
                _border.BorderThickness = value ? new Thickness(1) : new Thickness(0);
                _scrollViewer.Margin = value ? new Thickness(2) : new Thickness(0);
                // The margin applies only to items added afterwards; existing check boxes keep the
                // margin they were created with.
                _checkMargin = value ? new Thickness(5, 0, 0, 0) : new Thickness(0);
            }
        }
    }
}
