/*
 * Shows a list of names that the user can filter, sort and remove entries from, but not add to.
 * The caller loads names, optionally paired with a tag object. Each entry is kept in _items as a
 * tuple of name, display name and tag, and that list stays the source of truth; FilterAndSort
 * copies the matching entries into the list box. Removing an entry updates both the backing list
 * and the list box, then raises PropertyChanged so the owner can read the remaining Items, Tags or
 * Ordinals. Validate fails when no names remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Renmerix.CSContracts.Util;

namespace Renmerix.Controls.NameSelector
{
    /// <summary>
    /// Interaction logic for LimitedNameSelector.xaml
    /// </summary>
    internal partial class LimitedNameSelector : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Item1 is the raw name, Item2 the text shown and sorted on, and Item3 the optional tag,
        /// which is null for plain string input.
        /// </summary>
        private List<Tuple<string, string, object>> _items = new List<Tuple<string, string, object>>();
        #endregion

        #region Public Properties

        /// <summary>
        /// Text shown instead of an empty name; while this is empty, an empty name is shown as is.
        /// </summary>
        public string EmptyDisplayName { get; set; } = string.Empty;

        #region Setup

        public LimitedNameSelector()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Replaces all entries with tags set to null, so Ordinals yields 0 for each of them.
        /// </summary>
        public void Initialize(IEnumerable<string> items, bool sort)
        {
            _items.Clear();
            foreach (var item in items)
            {
                _items.Add(new Tuple<string, string, object>(item, GetDisplayName(item), null));
            }

            // Filling with an empty filter shows every entry. The remove button is then enabled or
            // disabled to match the current selection.
            FilterAndSort(string.Empty, sort);
            SetAvailabilityOfRemoveButton();
        }

        public void Initialize(IEnumerable<Tuple<string, object>> items, bool sort)
        {
            _items.Clear();
            foreach (var item in items)
            {
                _items.Add(new Tuple<string, string, object>(item.Item1, GetDisplayName(item.Item1), item.Item2));
            }

            FilterAndSort(string.Empty, sort);
            SetAvailabilityOfRemoveButton();
        }

        #endregion

        #region Event Handlers

        private void lstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetAvailabilityOfRemoveButton();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            int selectedIndex = lstItems.SelectedIndex;
            // The selected entries are copied to a list first, because removing from
            // lstItems.Items also removes them from SelectedItems while that collection is being
            // walked.
            List<Tuple<string, string, object>> selectedItems = lstItems.SelectedItems.Cast<Tuple<string, string, object>>().ToList();

            for (int i = selectedItems.Count - 1; i >= 0; i--)
            {
                _items.Remove(selectedItems[i]);
                lstItems.Items.Remove(selectedItems[i]);
            }

            // Keeps the selection near where it was: with 5 entries and index 4 selected, removing
            // that entry leaves 4 and selects index 3. Removing everything sets -1, which clears
            // the selection.
            lstItems.SelectedIndex = selectedIndex <= lstItems.Items.Count - 1 ? selectedIndex : lstItems.Items.Count - 1;

            OnPropertyChanged(EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        private void SetAvailabilityOfRemoveButton()
        {
            btnRemove.IsEnabled = lstItems.SelectedItems.Count > 0;
        }

        #endregion

        #region Public Properties

        public List<string> Items
        {
            get
            {
                // Returns a new list on each call, in load order rather than display order, and
                // includes entries hidden by the current filter.
                return _items == null ?
                    new List<string>() :
                    _items.Select(obj => obj.Item1).ToList();
            }
        }

        public List<object> Tags
        {
            get
            {
                return _items == null ?
                    new List<object>() :
                    _items.Select(obj => obj.Item3).ToList();
            }
        }

        public List<int> Ordinals
        {
            get
            {
                // Converts each tag to int: a null tag gives 0, and a tag that cannot be converted
                // throws.
                return _items == null ?
                    new List<int>() :
                    _items.Select(obj => Convert.ToInt32(obj.Item3)).ToList();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Checks that at least one entry remains, whether or not anything is selected. On failure
        /// the optional callback runs first, then the list takes focus and an error box names the
        /// field.
        /// </summary>
        public bool Validate(string fieldName, Action beforeMessageCallback = null)
        {
            if (CollectionUtil.IsListNullOrEmpty(Items))
            {
                if (beforeMessageCallback != null)
                {
                    beforeMessageCallback();
                }
                Focus();
                MessageBoxHelper.ErrorMessageBox(
                    "At least one " + fieldName + " has to be selected.",
                    this);
                return false;
            }
            return true;
        }

        public void Clear()
        {
            lstItems.ItemsSource = null;
        }

        public void Focus()
        {
            lstItems.Focus();
        }
        #endregion

        #region Public Properties

        public System.Windows.Media.Brush ListBorderBrush
        {
            get
            {
                return lstItems.CustomBorderBrush;
            }
            set
            {
                lstItems.CustomBorderBrush = value;
            }
        }

        public string RemoveButtonText
        {
            get
            {
                return btnRemove.Text;
            }
            set
            {
                btnRemove.Text = value;
            }
        }
        #endregion

        /// <summary>
        /// Only an empty name is swapped for EmptyDisplayName, and only when that property is set;
        /// every other name is shown unchanged.
        /// </summary>
        private string GetDisplayName(string item)
        {
            return item == string.Empty && !string.IsNullOrEmpty(EmptyDisplayName) ?
                 EmptyDisplayName :
                 item;
        }

        public void SelectAll()
        {
            lstItems.SelectAll();
        }

        public void UnselectAll()
        {
            lstItems.UnselectAll();
        }

        /// <summary>
        /// Sorts the list box view on Item2, the display name; when sort is false, the helper is
        /// passed a null direction.
        /// </summary>
        public void Sort(bool sort)
        {
            if (sort)
            {
                WpfUtil.SortItemsControl(lstItems, "Item2", ListSortDirection.Ascending);
            }
            else
            {
                WpfUtil.SortItemsControl(lstItems, "Item2", null);
            }
        }

        /// <summary>
        /// The filter matches text case-insensitively against the display name, not the raw name.
        /// The list box is then rebuilt from scratch, which drops the current selection.
        /// </summary>
        public void FilterAndSort(string text, bool sort)
        {
            List<Tuple<string, string, object>> result = new List<Tuple<string, string, object>>();
            if (!string.IsNullOrEmpty(text))
            {
                result = _items.Where(item => StringUtil.StringContainsCaseInsensitive(item.Item2, text)).ToList();
            }
            else
            {
                result = _items;
            }

            lstItems.Items.Clear();
            foreach (var item in result)
            {
                lstItems.Items.Add(item);
            }

            Sort(sort);
        }

        #region Events

        /// <summary>
        /// Raised only after the user removes entries, not on Initialize or filtering.
        /// </summary>
        public event EventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(EventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
