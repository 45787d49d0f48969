/*
 * Provides a WPF drop-down picker whose button shows the chosen item's text and, when relevant, a
 * warning image, and whose popup lists items in one or two columns with a category filter, a text
 * search and an optional row of command buttons. Initialize builds the working list, the filter
 * choices and the columns, and FilterValues then derives the visible rows, which are re-derived
 * whenever the filter, search text or a pin changes. Item values are read and written by property
 * name through the fast getter and setter. When pinning is enabled, pinned objects are also kept
 * as a sorted block at the front of the working list and drawn above a separator. Opening the
 * popup stores the current selection, and closing it without Return or a click restores that
 * selection, because hovering over a row already moves the active row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;
using Renmerix.Controls.ListViewControl;
using Renmerix.Util;

namespace Renmerix.Controls
{
  internal abstract class TwoColumnComboBox<T> : UserControl
    where T : class
  {
    public T MissingItem { get; set; }
    private List<T> _items = new List<T>();
    /// <summary>
    /// Upper limit on rows that set the popup height; more rows than this also reserve room for the
    /// vertical scroll bar.
    /// </summary>
    private const int MaxVisibleItemCount = 20;
    private const int PopupMinWidth = 300;
    private const int FilterHeight = 34;
    private const int CommandPanelHeight = 29;
    private const string StrMissing = "Missing";

    private readonly ToggleButton _btnButton;
    private readonly Image _imgImage;
    private readonly TextBlockEx _tbText;

    private readonly TextBlock _tbFilter;
    private readonly TextBlock _tbSearch;

    private readonly Popup _popup;
    private readonly StackPanel _pnlButtons;
    private readonly ComboBoxEx _cboFilter;
    private readonly FilterBox _ctlSearch;
    private readonly ListViewControl.ListViewControl _lvwItems;

    private ListViewColumn _colFilter;
    private ListViewColumn _colValue;
    /// <summary>
    /// Zero means the filter column has not been measured yet; SetUpColumnsAfterFiltering measures
    /// it once and then reuses the value.
    /// </summary>
    private double _filterColumnFitWidth;
    private double _valueColumnFitWidth;

    public string FilterColumnName { get; set; } = string.Empty;
    public string FilterPropertyName { get; set; } = string.Empty;

    public string ValueColumnName { get; set; } = string.Empty;
    public string ValuePropertyName { get; set; } = string.Empty;
    public string DisplayValuePropertyName { get; set; } = string.Empty;

    public string IsPinnedPropertyName { get; set; } = string.Empty;
    public string IsMissingPropertyName { get; set; } = string.Empty;
    public string OrderingPropertyName { get; set; } = string.Empty;

    private readonly FastPropertyGetter _propertyGetter;
    private readonly FastPropertySetter _propertySetter;

    private IEqualityComparer<T> _comparer;
    private bool _isPinnable;
    private int _pinnedCount;

    // Pinned Item Count After Filtering
    private int _filteredPinnedCount;

    private bool _hasAllFilter;
    private bool _hasNaFilter;

    protected T _prevSelectedItem;
    /// <summary>
    /// Set by AcceptAndClosePopup just before closing, and read by popup_Closed to decide whether
    /// to revert the hovered row.
    /// </summary>
    private bool _isSelectionAccepted;

    public TwoColumnComboBox()
    {
      SnapsToDevicePixels = true;
      UseLayoutRounding = true;

      _propertyGetter = new FastPropertyGetter(typeof(T));
      _propertySetter = new FastPropertySetter(typeof(T));

      _btnButton = new ToggleButton
      {
        Template = (ControlTemplate)FindResource("RenmerixCustomToggleButton")
      };

      // Checking the button opens the popup and unchecking it closes it, so the toggle state
      // mirrors whether the popup is open.
      _btnButton.Checked += btnButton_Checked;
      _btnButton.Unchecked += btnButton_Unchecked;
      Content = _btnButton;

      Grid grdButton = new Grid();
      grdButton.AddGridColumns(GridLength.Auto, new GridLength(1,GridUnitType.Star));

      // Create image and sets its position perfectly on text.
      _imgImage = ControlFactories.CreateImage(null, 16, 16, new Thickness(5, 0, 0, 0),
                                               HorizontalAlignment.Left, VerticalAlignment.Center);
      _imgImage.Visibility = Visibility.Collapsed;
      _imgImage.AddToGrid(grdButton, 0, 0);

      _tbText = ControlFactories.CreateTextBlockEx(string.Empty, new Thickness(5, 0, 0, 0),
                                                   HorizontalAlignment.Stretch, VerticalAlignment.Center, false, true, false);
      _tbText.Background = (Brush)FindResource("NormalBackgroundBrush");
      _tbText.AddToGrid(grdButton, 1, 0);

      _btnButton.Content = grdButton;

      #region Popup

      // StaysOpen false lets a click outside close the popup, which raises Closed and goes through
      // popup_Closed like every other close.
      _popup = new Popup()
      {
        StaysOpen = false,
        PlacementTarget = _btnButton,
        Placement = PlacementMode.Bottom,
        HorizontalAlignment = HorizontalAlignment.Left,
        Width = PopupMinWidth,
        Height = PopupMinWidth,
        Focusable = false,
        IsOpen = false,
        Visibility = Visibility.Collapsed
      };
      _popup.Closed += popup_Closed;

      Grid grdPopup = new Grid();
      grdPopup.AddGridColumns(GridLength.Auto, GridLength.Auto, GridLength.Auto, new GridLength(1, GridUnitType.Star));
      grdPopup.AddGridRows(GridLength.Auto, GridLength.Auto, new GridLength(1, GridUnitType.Star));

      Border borPopup = ControlFactories.CreateBorder(grdPopup, "NormalBackgroundBrush", "NormalBorderBrush");
      _popup.Child = borPopup;

      // Buttons
      _pnlButtons = ControlFactories.CreateStackPanel(Orientation.Horizontal);
      _pnlButtons.AddToGrid(grdPopup, 0, 0, 4);

      // Filter
      _tbFilter = ControlFactories.CreateTextBlock(string.Empty, new Thickness(5));
      _tbFilter.AddToGrid(grdPopup, 0, 1);

      _cboFilter = ControlFactories.CreateComboBox(null, 100, new Thickness(5));
      _cboFilter.AddToGrid(grdPopup, 1, 1);

      _tbSearch = ControlFactories.CreateTextBlock(Localizer.Localize("Find"), new Thickness(5));
      _tbSearch.AddToGrid(grdPopup, 2, 1);

      _ctlSearch = new FilterBox { Height = 24, Margin = new Thickness(5), VerticalAlignment = VerticalAlignment.Center };
      _ctlSearch.TextChanged += ctlSearch_TextChanged;
      _ctlSearch.AddToGrid(grdPopup, 3, 1);

      // ListViewControl
      _lvwItems = new ListViewControl.ListViewControl
      {
        ShowColumnHeaders = false,
        IsHorizontalScrollingEnabled = false,
        MouseSelectionMode = MouseSelectionMode.Hover,
        KeepSelectionWithin = true,
        ShowSelectionBorder = false,
        Margin = new Thickness(3),
        ImageSize = 16,

        // Callbacks
        GetImageCallback = GetImageCallback,
        GetImageToolTipCallback = GetImageToolTipCallback,
        ImageClickCallback = ImageClickCallback,
        ItemClickCallback = ItemClickCallback,
        ShouldDrawSeparatorCallback = ShouldDrawSeparatorCallback
      };

      _lvwItems.Initialize(typeof(T));
      _lvwItems.KeyUp += lvwItems_KeyUp;
      _lvwItems.MouseDown += lvwItems_MouseDown;
      _lvwItems.AddToGrid(grdPopup, 0, 2, 4);

      #endregion
    }

    protected void AddCommand(string name, string toolTip, ImageSource image)
    {
      ImageTextButton btn = ControlFactories.CreateImageTextButton(name, image, height: 24,
                                                                   imgHeight: 16, imgWidth: 16,
                                                                   margin: new Thickness(5, 5, 5, 0),
                                                                   horzAlignment: HorizontalAlignment.Left,
                                                                   click: (s, e) => OnCommandButtonClick(((ImageTextButton)s).Text));
      btn.ImageMargin = 3;
      btn.ToolTip = toolTip;
      _pnlButtons.Children.Add(btn);
    }

    protected void EnableCommand(string name, bool isEnabled)
    {
      // SingleOrDefault throws if two buttons share a name, so AddCommand should not be called
      // twice with the same name.
      ImageTextButton btn = _pnlButtons.Children.OfType<ImageTextButton>().SingleOrDefault(obj => obj.Text == name);

      if (btn != null)
        btn.EnableControls(isEnabled);
    }

    protected void Initialize(List<T> items, T selectedItem = null, IEqualityComparer<T> comparer = null, bool isPinnable = false, int imageCount = 0)
    {
      // Detached while the filter choices are rebuilt so that setting ItemsSource and
      // SelectedIndex does not run FilterValues against half-updated state; it is reattached
      // further down.
      _cboFilter.SelectionChanged -= cboFilter_SelectionChanged;

      _lvwItems.DisplayValuePropertyName = string.IsNullOrEmpty(DisplayValuePropertyName) ? ValuePropertyName : DisplayValuePropertyName;

      Clear();

      _comparer = comparer;
      // The caller's list is kept by reference and changed in place by the missing-item append and
      // by the pinning inserts and removals.
      _items = items;
      _isPinnable = isPinnable;

      // Add missing value with missing image
      if (selectedItem != null && !_items.Contains(selectedItem, _comparer))
      {
        _items.Add(selectedItem);
        MissingItem = selectedItem;
        if (!string.IsNullOrEmpty(IsMissingPropertyName))
          SetPropertyValue(MissingItem, IsMissingPropertyName, true);
        _lvwItems.ImageCount = imageCount == 0 ? 1 : imageCount;
      }
      else
        _lvwItems.ImageCount = imageCount;

      // Additional image required for pin
      if (_isPinnable)
        _lvwItems.ImageCount++;

      List<string> filterValues =
        _items.Select(obj => GetPropertyValue(obj, FilterPropertyName)).Where(obj => !string.IsNullOrEmpty(obj)).Distinct().OrderBy(obj => obj).ToList();

      // Example: filter values "X" and "Y" plus items with an empty value give "All", "N/A", "X",
      // "Y"; "All" is added only when more than one choice exists, so a list with only "N/A" or
      // only "X" shows that single entry.
      if (_items.Any(obj => string.IsNullOrEmpty(GetPropertyValue(obj, FilterPropertyName))))
      {
        filterValues.Insert(0, "N/A");
        _hasNaFilter = true;
      }

      if (filterValues.Count > 1)
      {
        filterValues.Insert(0, "All");
        _hasAllFilter = true;
      }

      _cboFilter.ItemsSource = filterValues;
      _cboFilter.SelectedIndex = 0;
      _cboFilter.SelectionChanged += cboFilter_SelectionChanged;

      _lvwItems.Columns.Clear();

      _colFilter = null;

      _colValue = new ListViewColumn(ValueColumnName, string.IsNullOrEmpty(DisplayValuePropertyName) ? ValuePropertyName : DisplayValuePropertyName);
      _lvwItems.Columns.Add(_colValue);

      // Pinned entries must be at the front of the working list before FilterValues counts them
      // and builds the rows.
      if (_isPinnable)
        ReadPinnedItems();

      FilterValues();

      // Search and filter controls are hidden for an empty list, and SetPopupHeight then uses its
      // fixed height for the empty case.
      new[] { _tbSearch, _ctlSearch, _tbFilter, _cboFilter }.SetVisibility(!IsEmpty);

      if (_popup.IsOpen)
      {
        SetPopupHeight();
        SetPopupWidth();
      }

      // Runs after FilterValues so the lookup searches the rebuilt rows, and it raises
      // SelectionChanged if the result differs from the previous selection.
      SelectedItem = selectedItem;

      SetToggleButtonImage();
    }

    #region Event Handlers

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      if (e.Key == Key.F4)
      {
        OpenPopup();
        e.Handled = true;
      }

      else if (e.Key == Key.Down)
      {
        // Up and Down step through the currently filtered rows without opening the popup, and they
        // stop at the first and last row.
        if (!_lvwItems.ItemsSource.IsListNullOrEmpty() && SelectedIndex < _lvwItems.ItemsSource.Count - 1)
          SelectedItem = (T)_lvwItems.ItemsSource[SelectedIndex + 1];
        e.Handled = true;
      }

      else if (e.Key == Key.Up)
      {
        if (!_lvwItems.ItemsSource.IsListNullOrEmpty() && SelectedIndex > 0)
          SelectedItem = (T)_lvwItems.ItemsSource[SelectedIndex - 1];
        e.Handled = true;
      }
    }

    // Callbacks
    private void ItemClickCallback(int itemIndex)
    {
      AcceptAndClosePopup();
    }

    protected virtual ImageSource[] GetImageCallback(int itemIndex)
    {
      ImageSource imgPin = null;
      ImageSource imgWarning = null;

      T item = (T)_lvwItems.ItemsSource[itemIndex];
      // Reference comparison, so only the exact object appended by Initialize gets the warning
      // image.
      if (item == MissingItem)
        imgWarning = ResourceHelper.GetImageSource("Warning");

      if (_isPinnable)
      {
        // The row under the pointer gets the hover variant of the pin image, so an unpinned row
        // shows a pin only while hovered.
        if (itemIndex == _lvwItems.ActiveIndex)
          imgPin = IsItemPinned(item) ? ResourceHelper.GetImageSource("Pin/Pinned_Hover") : ResourceHelper.GetImageSource("Pin/Pin_Hover");
        else if (IsItemPinned(item))
          imgPin = ResourceHelper.GetImageSource("Pin/Pinned");

        return new[] { imgPin, imgWarning };
      }

      return new[] { imgWarning };
    }

    protected virtual string GetImageToolTipCallback(int itemIndex, int imageIndex)
    {
      if ((T)_lvwItems.ItemsSource[itemIndex] == MissingItem)
      {
        // The warning image is in slot 1 when pinning is enabled and slot 0 otherwise, matching
        // the array built by GetImageCallback.
        if (_isPinnable && imageIndex == 1)
          return StrMissing;
        if (!_isPinnable && imageIndex == 0)
          return StrMissing;
      }

      return string.Empty;
    }

    private void ImageClickCallback(int itemIndex, int imageIndex)
    {
      if (!_isPinnable)
        return;

      // Slot 0 is the pin image when pinning is enabled; clicks on the warning image do nothing.
      if (imageIndex == 0)
      {
        bool pinned = TogglePin(itemIndex);
        // Below the pinned block, pinning inserts a second reference at the top, which pushes the
        // clicked row down by one, and unpinning removes the top reference, which pulls it up by
        // one; a click inside the pinned block clears the active row instead.
        if (itemIndex > _filteredPinnedCount - 1)
        {
          if (pinned)
          {
            _lvwItems.ActiveIndex += 1;
          }
          else
          {
            _lvwItems.ActiveIndex -= 1;
          }
        }
        else
        {
          _lvwItems.ActiveIndex = -1;
        }
        // Rebuilds the rows so the changed pinned block and separator show at once.
        FilterValues();

        if (pinned)
          _lvwItems.ScrollDown();
        else
          _lvwItems.ScrollUp();

        _lvwItems.Update();
        SetPopupHeight();
      }
    }

    private bool ShouldDrawSeparatorCallback(int itemIndex)
    {
      if (!_isPinnable)
        return false;

      // Draws the separator under the last pinned row of the filtered list; with zero pinned rows
      // this compares against -1 and draws none.
      return itemIndex == _filteredPinnedCount - 1;
    }

    private void btnButton_Checked(object sender, RoutedEventArgs e)
    {
      OpenPopup();
    }

    private void btnButton_Unchecked(object sender, RoutedEventArgs e)
    {
      ClosePopup();
    }

    private void popup_Closed(object sender, EventArgs e)
    {
      // The handler is detached so that unchecking here does not call ClosePopup again; while the
      // pointer is over the button, its state is left to the button's own click handling.
      _btnButton.Unchecked -= btnButton_Unchecked;
      if (!_btnButton.IsMouseOver)
        _btnButton.IsChecked = false;
      _btnButton.Unchecked += btnButton_Unchecked;

      // Hover selection moves the active row while the popup is open, so closing without accepting
      // puts back the row stored by OpenPopup.
      if (!_isSelectionAccepted)
        _lvwItems.ActiveItem = _prevSelectedItem;

      _btnButton.Focus();
    }

    private void cboFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      FilterValues();
      _lvwItems.EnsureVisible(_lvwItems.ActiveItem);
    }

    private void ctlSearch_TextChanged(object sender, TextChangedEventArgs e)
    {
      FilterValues();
      // The row under the pointer is reselected because hover selection drives the active row and
      // the filtered rows have moved.
      _lvwItems.SelectItemAtMousePointer();
    }

    private void lvwItems_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        AcceptAndClosePopup();
      }
      else if (e.Key == Key.Escape)
      {
        ClosePopup();
      }
    }

    private void lvwItems_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // With no rows there is nothing to pick, so a click on the list just closes the popup.
      if (_lvwItems.ItemCount == 0)
        ClosePopup();
    }

    #endregion

    #region Core

    public bool ShowColumnHeaders
    {
      get { return _lvwItems.ShowColumnHeaders; }
      set { _lvwItems.ShowColumnHeaders = value; }
    }

    public string FilterTitle
    {
      get { return _tbFilter.Text; }
      set { _tbFilter.Text = value; }
    }

    public IList ItemsSource
    {
      get { return _lvwItems.ItemsSource; }
      set { _lvwItems.ItemsSource = value; }
    }

    public bool IsEmpty
    {
      get { return _items.IsListNullOrEmpty(); }
    }

    public T SelectedItem
    {
      get { return _lvwItems.ActiveItem as T; }
      set
      {
        if (value == null)
        {
          _lvwItems.ActiveItem = null;
          _tbText.Text = string.Empty;
          new[] { _imgImage }.SetVisibility(false);
        }
        else
        {
          // The lookup runs over the filtered rows, so an item hidden by the current filter or
          // search clears the selection instead of being selected.
          if (ItemsSource.IsListNullOrEmpty())
            return;

          T item = null;
          if (value != null)
            item = _comparer != null ? ((List<T>)ItemsSource).FirstOrDefault(obj => _comparer.Equals(obj, value)) : ((List<T>)ItemsSource).FirstOrDefault(obj => obj.Equals(value));

          if (item != null)
          {
            _lvwItems.ActiveItem = item;
            _tbText.Text = _lvwItems.ActiveString;
            SetToggleButtonImage();
          }
          else
          {
            _lvwItems.ActiveItem = null;
            _tbText.Text = string.Empty;
            new[] { _imgImage }.SetVisibility(false);
          }
        }

        // Reference comparison against the last reported selection; when they differ, the event
        // carries the old and new items and the stored previous item is updated first.
        if (_prevSelectedItem != _lvwItems.ActiveItem)
        {
          SelectionChangedEventArgs e = new SelectionChangedEventArgs(Selector.SelectionChangedEvent, new ArrayList { _prevSelectedItem }, new ArrayList { _lvwItems.ActiveItem });
          _prevSelectedItem = _lvwItems.ActiveItem as T;
          OnSelectionChanged(e);
        }
      }
    }

    public int SelectedIndex
    {
      get { return _lvwItems.ActiveIndex; }
    }

    public bool ValidateRequired(string fieldName, Action beforeMessageCallback = null)
    {
      // The optional callback runs before focus moves and the error box is shown.
      if (SelectedItem == null)
      {
        if (beforeMessageCallback != null)
          beforeMessageCallback();

        Focus();
        MessageBoxHelper.ErrorMessageBox(fieldName + " is not specified.", this);
        return false;
      }

      return true;
    }

    public void Focus()
    {
      _btnButton.Focus();
    }

    private void FilterValues()
    {
      string search = _ctlSearch.Text;
      string filter = _cboFilter.SelectedItem != null ? _cboFilter.SelectedItem.ToString() : string.Empty;
      // "N/A" stands for items with an empty filter value only at its own position (index 1 after
      // "All", or 0 without it); the empty string then matches those items in the filter below,
      // and a real value spelled "N/A" at another index is left as is.
      if (filter == "N/A" && _hasNaFilter)
      {
        int index = _hasAllFilter ? 1 : 0;
        if (_cboFilter.SelectedIndex == index)
          filter = string.Empty;
      }

      List<T> items = _items;

      // Each pinned object is held twice in the working list, once in the top block and once in
      // its normal place, both carrying the pinned flag, so halving the count gives the number of
      // pinned entries.
      _pinnedCount = _isPinnable ? items.Count(obj => IsItemPinned(obj)) / 2 : 0;

      // Index 0 is "All" or the only choice, so filtering by category runs only for a later index.
      if (_cboFilter.SelectedIndex > 0)
        items = _items.Where(obj => GetPropertyValue(obj, FilterPropertyName) == filter).ToList();

      // Search matches the value property only, ignoring case.
      if (!string.IsNullOrWhiteSpace(search))
        items = items.Where(obj => GetPropertyValue(obj, ValuePropertyName).StringContainsCaseInsensitive(search)).ToList();

      ItemsSource = items;
      _filteredPinnedCount = _isPinnable ? items.Count(obj => IsItemPinned(obj)) / 2 : 0;

      SetUpColumnsAfterFiltering();

      // Keeps item selected
      if (_prevSelectedItem != null && items.Contains(_prevSelectedItem))
        SelectedItem = _prevSelectedItem;
    }

    private void SetUpColumnsAfterFiltering()
    {
      if (_cboFilter.ItemsSource == null)
        return;

      // With one category selected, or only one category, the filter column adds nothing and is
      // removed, and the value column fills the popup: for example, popup 300 with 25 rows gives
      // 300 minus the scroll-bar width minus 6 padding minus 4 border.
      if (_cboFilter.SelectedIndex > 0 || _cboFilter.Items.Count == 1)
      {
        if (_colFilter != null)
        {
          _lvwItems.Columns.Remove(_colFilter);
          _colFilter = null;
        }

        double vertScrollWidth = ItemsSource.Count > MaxVisibleItemCount ? _lvwItems.VerticalScrollBarWidth : 0;
        int borderWidth = 4;
        int horzItemPadding = 6;
        _colValue.Width = _popup.Width - vertScrollWidth - horzItemPadding - borderWidth;
      }
      else
      {
        if (_colFilter == null)
        {
          _colFilter = new ListViewColumn(FilterColumnName, FilterPropertyName) { TextBrush = Brushes.Gray };
          _lvwItems.Columns.Insert(0, _colFilter);

          if (_filterColumnFitWidth == 0)
            _filterColumnFitWidth = _lvwItems.GetColumnFitWidth(_colFilter, PopupMinWidth);
          _colFilter.Width = _filterColumnFitWidth;
        }

        double vertScrollWidth = ItemsSource != null && ItemsSource.Count > MaxVisibleItemCount ? _lvwItems.VerticalScrollBarWidth : 0;
        int borderWidth = 4;
        int horzItemPadding = 6;

        // If the popup is wider than both fitted columns need, the value column takes the spare
        // width; otherwise it keeps its fitted width.
        double desiredPopupWidth = _filterColumnFitWidth + _valueColumnFitWidth + vertScrollWidth + horzItemPadding + borderWidth;

        if (_popup.Width > desiredPopupWidth && _colValue != null)
        {
          // Set the _colValue width to fit in the remaining space of the _lvwItems after using the free space of the popup            
          _colValue.Width = _popup.Width - _filterColumnFitWidth - vertScrollWidth - horzItemPadding - borderWidth;
        }
        else
        {
          _colValue.Width = _valueColumnFitWidth;
        }
      }
    }

    private void SetPopupWidth()
    {
      double vertScrollWidth = ItemsSource != null && ItemsSource.Count > MaxVisibleItemCount ? _lvwItems.VerticalScrollBarWidth : 0;
      int borderWidth = 4;
      int horzItemPadding = 6;

      if (_colFilter != null)
      {
        _filterColumnFitWidth = _lvwItems.GetColumnFitWidth(_colFilter, PopupMinWidth);
        _colFilter.Width = _filterColumnFitWidth;
      }

      if (_colValue != null)
      {
        // The value column is fitted with a limit of 500, the filter column with the minimum popup
        // width.
        _valueColumnFitWidth = _lvwItems.GetColumnFitWidth(_colValue, 500);
        _colValue.Width = _valueColumnFitWidth;
      }

      double filterWidth = _colFilter != null ? _colFilter.Width : 0;
      double valueWidth = _colValue != null ? _colValue.Width : 0;

      // Measuring with unlimited space gives the command row's natural width, so every button fits
      // in the popup.
      _pnlButtons.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      double btnPnlWidth = _pnlButtons.DesiredSize.Width;

      double desiredWidth = filterWidth + valueWidth + vertScrollWidth + horzItemPadding + borderWidth;
      // Example: filter 80 and value 120 with no scroll bar give 80 + 120 + 6 + 4 = 210; with a
      // minimum of 300 the popup is 300 wide and the value column grows to 300 - 80 - 10 = 210.
      _popup.Width = Math.Max(ActualWidth, new[]
      {
        Localizer.LocalizeDouble("PopupMinWidth", PopupMinWidth),
        desiredWidth,
        btnPnlWidth
      }.Max());

      if (_popup.Width > desiredWidth && _colValue != null)
      {
        // Set the _colValue width to fit in the remaining space of the _lvwItems after using the free space of the popup            
        _colValue.Width = _popup.Width - filterWidth - vertScrollWidth - horzItemPadding - borderWidth;
      }
    }

    private void SetPopupHeight()
    {
      if (!IsEmpty)
      {
        double filterPanelHeight = FilterHeight + 9;
        if (_pnlButtons.Children.Count > 0)
          filterPanelHeight += CommandPanelHeight;

        // Height follows the count of all working items, not the filtered rows: for example, 5
        // items of height 20 with no command buttons and no header give 43 + 100 = 143, and more
        // than 20 items are capped at 20 rows.
        if (_items.Count <= MaxVisibleItemCount)
          _popup.Height = filterPanelHeight + _items.Count * _lvwItems.ItemHeight + _lvwItems.HeaderHeight;
        else
          _popup.Height = filterPanelHeight + MaxVisibleItemCount * _lvwItems.ItemHeight + _lvwItems.HeaderHeight;
      }
      else
      {
        // Fixed height used when there are no items, since the filter and search controls are
        // hidden then.
        _popup.Height = 99;
      }
    }

    public void Clear()
    {
      _lvwItems.Clear(true);
      _lvwItems.ItemsSource = null;
      _tbText.Text = string.Empty;
      _hasAllFilter = false;
      _hasNaFilter = false;
      new[] { _imgImage }.SetVisibility(false);
    }

    private void SetToggleButtonImage()
    {
      if (_lvwItems.ActiveItem != null)
      {
        ImageSource[] items = GetImageCallback(_lvwItems.ActiveIndex);
        int index = _isPinnable ? 1 : 0;
        // The toggle button shows only the warning slot of the active row, never the pin image.
        if (!items.IsListNullOrEmpty() && items[index] != null)
        {
          string toolTip = GetImageToolTipCallback(_lvwItems.ActiveIndex, index);
          _imgImage.Source = items[index];
          _imgImage.ToolTip = toolTip;
          new[] { _imgImage }.SetVisibility(true);
        }
        else
        {
          new[] { _imgImage }.SetVisibility(false);
        }
      }
      else
      {
        new[] { _imgImage }.SetVisibility(false);
      }
    }

    private void AcceptAndClosePopup()
    {
      _tbText.Text = _lvwItems.ActiveString;

      if (_prevSelectedItem != _lvwItems.ActiveItem)
      {
        SelectionChangedEventArgs e = new SelectionChangedEventArgs(Selector.SelectionChangedEvent, new ArrayList { _prevSelectedItem }, new ArrayList { _lvwItems.ActiveItem });
        // The stored previous item is updated before the event is raised, so handlers see the new
        // state.
        _prevSelectedItem = SelectedItem;
        SetToggleButtonImage();
        OnSelectionChanged(e);
      }

      // Must be set before IsOpen becomes false, because closing raises popup_Closed, which would
      // otherwise restore the previous row.
      _isSelectionAccepted = true;
      _popup.IsOpen = false;
    }

    private void OpenPopup()
    {
      // Sizes are recomputed on each opening because the rows, columns and command buttons may
      // have changed since the last one.
      SetPopupWidth();
      SetPopupHeight();

      _isSelectionAccepted = false;
      // Stored so that popup_Closed can restore this item if the user leaves without accepting.
      _prevSelectedItem = SelectedItem;
      _popup.IsOpen = true;
      _lvwItems.EnsureVisible(_lvwItems.ActiveItem, true);
      _lvwItems.Update();
      _lvwItems.Focus();
    }

    private void ClosePopup()
    {
      _popup.IsOpen = false;
    }

    #endregion

    #region Pinning Support

    private bool TogglePin(int itemIndex)
    {
      T item = (T)_lvwItems.ItemsSource[itemIndex];
      if (IsItemPinned(item))
      {
        // UnPin Code
        SetPropertyValue(item, IsPinnedPropertyName, false);

        // IndexOf finds the first reference, which is the copy in the pinned block, so the item
        // stays in its normal place after unpinning.
        int index = _items.IndexOf(item);
        _items.RemoveAt(index);

        _pinnedCount--;
        _filteredPinnedCount--;

        SavePinnedItems();

        return false;
      }
      else
      {
        // Pin Code
        SetPropertyValue(item, IsPinnedPropertyName, true);

        int insertedIndex = -1;
        if (_pinnedCount > 0)
        {
          string value = GetPropertyValue(item, OrderingPropertyName);
          // The pinned block is kept sorted by the ordering property: for example, with pinned "B"
          // and "D", pinning "C" stops at "D" and inserts at index 1, and a value greater than all
          // goes to the end of the block.
          for (int i = 0; i <= _pinnedCount - 1; i++)
          {
            string triggerValue = GetPropertyValue(_items[i], OrderingPropertyName);
            if (triggerValue.CompareTo(value) > 0)
            {
              insertedIndex = i;
              break;
            }
          }

          if (insertedIndex == -1)
            insertedIndex = _pinnedCount;

          _items.Insert(insertedIndex, item);
        }
        else
        {
          _items.Insert(0, item);
        }

        _pinnedCount++;
        _filteredPinnedCount++;

        SavePinnedItems();

        return true;
      }
    }

    private void ReadPinnedItems()
    {
      List<T> pinned = ReadPinnedItemsOverride(_items);
      if (!pinned.IsListNullOrEmpty())
      {
        // For providing binding value to popup item
        foreach (T item in pinned)
          SetPropertyValue(item, IsPinnedPropertyName, true);

        // The returned items are inserted as a sorted block at the front; the flag is set first so
        // that rows bound to it show the pinned image.
        _items.InsertRange(0, pinned.OrderBy(obj => GetPropertyValue(obj, OrderingPropertyName)));
      }
    }

    protected void SavePinnedItems()
    {
      // The derived class receives the whole working list; its first pinnedCount entries are the
      // pinned block.
      SavePinnedItemsOverride(_items, _pinnedCount);
    }

    /// <summary>
    /// The base returns an empty list, so nothing is pinned unless a derived class overrides this.
    /// </summary>
    protected virtual List<T> ReadPinnedItemsOverride(List<T> items)
    {
      // Override it for actual behavior.
      return new List<T>();
    }

    protected virtual void SavePinnedItemsOverride(List<T> item, int pinnedCount)
    {
      // Override it for actual behavior.
    }

    #endregion

    #region Property List Update Support

    private string GetPropertyValue(T item, string propertyName)
    {
      object val = _propertyGetter.Get(item, propertyName);
      // A missing or null property reads as an empty string, so such items fall under "N/A" and
      // never match a search.
      return val?.ToString() ?? string.Empty;
    }

    private bool GetBoolPropertyValue(T item, string propertyName)
    {
      object val = _propertyGetter.Get(item, propertyName);
      // A null value reads as false; any other value is cast to bool.
      return val != null && (bool)val;
    }

    private void SetPropertyValue(object obj, string propertyName, object value)
    {
      _propertySetter.Set(obj, propertyName, value);
    }

    private bool IsItemPinned(T item)
    {
      return GetBoolPropertyValue(item, IsPinnedPropertyName);
    }

    #endregion

    #region Events

    public event SelectionChangedEventHandler SelectionChanged;

    protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
    {
      SelectionChanged?.Invoke(this, e);
    }

    public event StringEventHandler CommandButtonClick;

    protected virtual void OnCommandButtonClick(StringEventArgs e)
    {
      CommandButtonClick?.Invoke(this, e);
    }

    /// <summary>
    /// Called by the buttons from AddCommand with the button text as the command string.
    /// </summary>
    protected virtual void OnCommandButtonClick(string command) => OnCommandButtonClick(new StringEventArgs(command));

    #endregion
  }
}
