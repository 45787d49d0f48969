/*
 * Drives a virtualized check list of names. All items are kept in _items, and the base class is
 * given callbacks that return the text, checked state, image and tooltip for a row index into
 * _displayItems, the filtered and optionally sorted view. Initialize loads the available names and
 * checks those found in the selection. Selected names that are not available are appended as
 * checked items flagged as missing and shown with a warning icon. Both lists hold the same item
 * objects, so ticking a row in a filtered view updates the state that SelectedItems and
 * SelectedTags read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Renmerix.CSContracts.Util;
using Renmerix.Controls.CheckSelectors;
using Renmerix.Util;
using System.Diagnostics.CodeAnalysis;

namespace Renmerix.Controls.NameSelector
{
    /// <summary>
    /// Selector for the individual source system Entity Names and the Data Type objects.
    /// </summary>
    internal class NameCheckSelector : VirtualCheckSelector
    {
        #region Public Properties

        /// <summary>
        /// When true, Validate fails if nothing is checked; when false, Validate always passes.
        /// </summary>
        public bool IsRequired { get; set; }

        public string EmptyDisplayName { get; set; } = string.Empty;

        public int? RowHeight { get; set; }

        /// <summary>
        /// Supplies the image for rows that are not missing, given the row's tag; missing rows get
        /// the warning image instead.
        /// </summary>
        public Func<object, ImageSource> ExternalGetItemImageCallback { get; set; }

        public Func<object, string> ExternalGetItemImageToolTipCallback { get; set; }

        #endregion
        #region Private Fields

        /// <summary>
        /// Every item in load order; Clear replaces this list rather than emptying it.
        /// </summary>
        private List<NameCheckSelectorItem> _items = new List<NameCheckSelectorItem>();

        /// <summary>
        /// The rows as shown. This is either the same list object as _items (no filter, no sort) or
        /// a new list holding the same item objects.
        /// </summary>
        private List<NameCheckSelectorItem> _displayItems = new List<NameCheckSelectorItem>();
        #endregion

        #region Public Methods

        /// <summary>
        /// The callbacks are wired only at run time, so the designer shows the bare base control.
        /// </summary>
        public NameCheckSelector()
        {
            if (!WpfUtil.IsDesignMode())
            {
                ImageWidth = 16;
                ImageHeight = 16;

                GetItemTextCallback = GetItemText;
                GetItemCheckedCallback = GetItemChecked;
                CheckedChangedCallback = HandleCheckedChanged;
                GetItemImageCallback = GetItemImage;
                GetItemImageToolTipCallback = GetItemImageToolTip;
            }
        }

        /// <summary>
        /// Example: items [A, B] and selectedItems [B, C] give A unchecked and B checked, then C
        /// appended as checked and missing. selectedItems is enumerated twice, once for the hash
        /// set and once for the loop, so it has to be a sequence that can be read again.
        /// </summary>
        public void Initialize(
            IEnumerable<string> items,
            IEnumerable<string> selectedItems,
            bool sort)
        {
            Clear();

            HashSet<string> hashSelectedItems = new HashSet<string>(selectedItems);
            List<string> workItems = items.ToList();
            for (int i = 0; i <= workItems.Count - 1; i++)
            {
                _items.Add(new NameCheckSelectorItem(
                    workItems[i],
                    GetDisplayName(workItems[i]),
                    hashSelectedItems.Contains(workItems[i]),
                    false
                    )
                );
            }

            HashSet<string> hashItems = new HashSet<string>(workItems);
            foreach (var item in selectedItems)
            {
                if (!hashItems.Contains(item))
                {
                    _items.Add(new NameCheckSelectorItem(
                        item,
                        GetDisplayName(item),
                        true,
                        true
                        )
                    );
                }
            }

            // The image column is turned on only when there is a missing item to mark.
            HasImages = _items.Any(obj => obj.IsMissing);

            FilterAndSort(string.Empty, sort);
        }

        /// <summary>
        /// Works like the string overload, but each available item carries a tag, while missing
        /// items get no tag. Passing hasImages as true forces the image column on even with no
        /// missing items, so ExternalGetItemImageCallback can show icons.
        /// </summary>
        public void Initialize(
            IEnumerable<Tuple<string, object>> items,
            IEnumerable<string> selectedItems,
            bool sort,
            bool hasImages = false)
        {
            Clear();

            HashSet<string> hashSelectedItems = new HashSet<string>(selectedItems);
            List<Tuple<string, object>> workItems = items.ToList();
            for (int i = 0; i <= workItems.Count - 1; i++)
            {
                _items.Add(new NameCheckSelectorItem(
                    workItems[i].Item1,
                    GetDisplayName(workItems[i].Item1),
                    hashSelectedItems.Contains(workItems[i].Item1),
                    false,
                    workItems[i].Item2
                    )
                );
            }

            HashSet<string> hashItems = new HashSet<string>(workItems.Select(obj => obj.Item1));
            foreach (var item in selectedItems)
            {
                if (!hashItems.Contains(item))
                {
                    _items.Add(new NameCheckSelectorItem(
                        item,
                        GetDisplayName(item),
                        true,
                        true
                        )
                    );
                }
            }

            HasImages = hasImages || _items.Any(obj => obj.IsMissing);

            FilterAndSort(string.Empty, sort);
        }

        /// <summary>
        /// Matches the selection by whole tuple using Tuple value equality. So with items [(A, 1)]
        /// and selection [(A, 2)], A is shown unchecked and added again as a checked missing item
        /// carrying tag 2.
        /// </summary>
        public void Initialize(
        IEnumerable<Tuple<string, object>> items,
        IEnumerable<Tuple<string, object>> selectedItems,
        bool sort)
        {
            Clear();

            HashSet<Tuple<string, object>> hashSelectedItems = new HashSet<Tuple<string, object>>(selectedItems);
            List<Tuple<string, object>> workItems = items.ToList();
            for (int i = 0; i <= workItems.Count - 1; i++)
            {
                _items.Add(new NameCheckSelectorItem(
                    workItems[i].Item1,
                    GetDisplayName(workItems[i].Item1),
                    hashSelectedItems.Contains(workItems[i]),
                    false,
                    workItems[i].Item2
                    )
                );
            }

            HashSet<Tuple<string, object>> hashItems = new HashSet<Tuple<string, object>>(workItems);
            foreach (var item in selectedItems)
            {
                if (!hashItems.Contains(item))
                {
                    _items.Add(new NameCheckSelectorItem(
                        item.Item1,
                        GetDisplayName(item.Item1),
                        true,
                        true,
                        item.Item2
                        )
                    );
                }
            }

            HasImages = _items.Any(obj => obj.IsMissing);

            FilterAndSort(string.Empty, sort);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Takes the row's display string, strips mnemonic markers and line breaks, then passes it
        /// to ContractsUtil.FormatAsMissing together with the missing flag.
        /// </summary>
        private string GetItemText(int index)
        {
            if (_displayItems == null)
            {
                return string.Empty;
            }

            return ContractsUtil.FormatAsMissing(
                StringUtil.RemoveNewLines(WpfUtil.RemoveMnemonic(_displayItems[index].ToString())),
                _displayItems[index].IsMissing);
        }

        private bool GetItemChecked(int index)
        {
            if (_displayItems == null)
            {
                return false;
            }

            return _displayItems[index].IsSelected;
        }

        private void HandleCheckedChanged(int index, bool isChecked)
        {
            if (_displayItems == null)
            {
                return;
            }

            _displayItems[index].IsSelected = isChecked;
            OnSelectionChanged(EventArgs.Empty);
        }

        private ImageSource GetItemImage(int index)
        {
            if (_displayItems == null)
            {
                return null;
            }

            // The missing check comes first, so a missing item always shows the warning image,
            // even when an external callback is set.
            if (_displayItems[index].IsMissing)
            {
                return ResourceHelper.GetImageSource("Warning");
            }
            else if (ExternalGetItemImageCallback != null)
            {
                return ExternalGetItemImageCallback(_displayItems[index].Tag);
            }
            else
            {
                return null;
            }
        }

        private string GetItemImageToolTip(int index)
        {
            if (_displayItems == null)
            {
                return null;
            }

            if (_displayItems[index].IsMissing)
            {
                return "Missing";
            }
            else if (ExternalGetItemImageToolTipCallback != null)
            {
                return ExternalGetItemImageToolTipCallback(_displayItems[index].Tag);
            }
            else
            {
                return null;
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public string GetDisplayName(string item)
        {
            if (item != string.Empty || string.IsNullOrEmpty(EmptyDisplayName))
            {
                return string.Empty;
            }
            return EmptyDisplayName;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns true if there is at least one item, it does not matter if it is selected or not
        /// </summary>
        public bool HasItems
        {
            get
            {
                // Items hidden by the current filter count too.
                return !CollectionUtil.IsListNullOrEmpty(_items);
            }
        }

        public List<string> SelectedItems
        {
            get
            {
                // Read from _items, so checked items hidden by the current filter are included, in
                // load order.
                return _items == null ?
                    new List<string>() :
                    _items.Where(obj => obj.IsSelected).Select(obj => obj.Name).ToList();
            }
        }

        public List<object> SelectedTags
        {
            get
            {
                return _items == null ?
                    new List<object>() :
                    _items.Where(obj => obj.IsSelected).Select(obj => obj.Tag).ToList();
            }
        }
        #endregion

        #region Public Methods

        public bool Validate(string fieldName, Action beforeMessageCallback = null)
        {
            if (IsRequired &&
                CollectionUtil.IsListNullOrEmpty(SelectedItems))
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

        /// <summary>
        /// Affects only rows in the current filtered view; hidden items keep their state. The event
        /// is raised once, and only if at least one shown row was unchecked before.
        /// </summary>
        public void SelectAll()
        {
            if (_displayItems == null)
            {
                return;
            }

            bool somethingChanged = _displayItems.Any(obj => !obj.IsSelected);
            _displayItems.ForEach(obj => obj.IsSelected = true);
            Refresh(false);
            if (somethingChanged)
            {
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        public void UnselectAll()
        {
            if (_displayItems == null)
            {
                return;
            }

            bool somethingChanged = _displayItems.Any(obj => obj.IsSelected);
            _displayItems.ForEach(obj => obj.IsSelected = false);
            Refresh(false);
            if (somethingChanged)
            {
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The index counts into the full item list in load order, not into the displayed rows.
        /// Indexes outside 0 to Count - 1 are ignored.
        /// </summary>
        public void SelectAt(int index)
        {
            if (_items == null)
            {
                return;
            }

            if (!NumberUtil.IsBetween(index, 0, _items.Count - 1, true, true))
            {
                return;
            }

            bool somethingChanged = !_items[index].IsSelected;
            _items[index].IsSelected = true;
            Refresh(false);
            if (somethingChanged)
            {
                OnSelectionChanged(EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Also empties the view through FilterAndSort, so ItemCount becomes 0 and the control
        /// refreshes.
        /// </summary>
        public void Clear()
        {
            _items = new List<NameCheckSelectorItem>();
            HasImages = false;
            FilterAndSort(string.Empty, false);
        }

        /// <summary>
        /// Filtering matches Name case-insensitively, not the display text, and sorting orders by
        /// Name. ItemCount is set from the view's size before the refresh.
        /// </summary>
        public void FilterAndSort(string text, bool sort)
        {
            if (!string.IsNullOrEmpty(text))
            {
                _displayItems = new List<NameCheckSelectorItem>(_items.Where(item => StringUtil.StringContainsCaseInsensitive(item.Name, text)));
            }
            else
            {
                _displayItems = _items;
            }

            if (sort)
            {
                _displayItems = _displayItems.OrderBy(obj => obj.Name).ToList();
            }

            ItemCount = _displayItems.Count;
            Refresh(true);
        }

        #region Events

        /// <summary>
        /// Raised after a single row is ticked or unticked, and after a bulk or indexed select that
        /// changed some state; Initialize does not raise it.
        /// </summary>
        public event EventHandler SelectionChanged;
        protected virtual void OnSelectionChanged(EventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }
        #endregion
    }
}
