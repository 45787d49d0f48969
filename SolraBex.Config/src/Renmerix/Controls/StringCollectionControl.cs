/*
 * A WPF user control that edits a StringCollection as a stack of rows, each holding a single-line
 * text box and a remove button, with an Add button below. Row i in the item panel always stands
 * for _items[i]. Edits, additions and removals made in the UI write straight into the collection.
 * Changes made to the collection from outside raise CollectionChanged, and items_CollectionChanged
 * then rebuilds every row through Refresh. The UI handlers detach that handler while they write,
 * so their own changes don't rebuild the rows under the user. Read-only state and entry-helper
 * settings are kept in fields so that every rebuild applies them again to the new rows.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.Actions;
using Renmerix.CSContracts.Util;
using Renmerix.Progress;
using Renmerix.Reorder;
using Renmerix.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using StringCollection = Renmerix.CSContracts.StringCollection;

namespace Renmerix.Controls
{
    /// <summary>
    /// Custom control for a list of strings that can be edited.
    /// </summary>
    internal class StringCollectionControl : UserControl
    {
        #region Fields

        private readonly Grid _grid;

        private readonly ImageTextButton _btnAdd;
        /// <summary>
        /// Read-only state is remembered here so that Refresh and the Items setter can apply it
        /// again to rows they recreate; nothing in this class sets it back to false.
        /// </summary>
        private bool _isReadOnly;
        private bool _hideEditButtons;
        /// <summary>
        /// Entry-helper settings are stored so that AddItem can configure rows created after
        /// ConfigureEntryHelperButtons was called; a row only gets a helper while the callback is
        /// non-null.
        /// </summary>
        private ImageSource? _entryHelperImage;
        private Func<string, string>? _entryHelperCallback;

        public bool IsRequired { get; set; } = true;

        /// <summary>
        /// When set, the Add button awaits this for the new row's initial text, and a null or empty
        /// result cancels the add. When unset, the new row starts empty.
        /// </summary>
        public Func<Task<string>>? AddItemCallback
        {
            get;
            set;
        }

        /// <summary>
        /// Only Validate checks this; the user can still type duplicate values into the rows.
        /// </summary>
        public bool AllowDuplicates
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Only Validate checks this, by looking for rows whose text is empty or whitespace.
        /// </summary>
        public bool AllowEmpty
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Index-aligned with the DockPanel rows in _pnlItems; the remove and text-changed handlers
        /// find their slot by a row's position, so the two must never drift apart.
        /// </summary>
        private StringCollection _items = new StringCollection();

        private readonly StackPanel _pnlItems = new StackPanel();

        private string _entryHelperToolTipText = string.Empty;
        private bool _areEntryHelperButtonsEnabled = true;

        #endregion

        #region UI building code

        /// <summary>
        /// Builds the grid with the item panel and the Add button, then calls Refresh to render the
        /// collection. While the collection is still empty, Refresh only applies the MaxCount
        /// check.
        /// </summary>
        public StringCollectionControl()
        {
            Loaded += control_Loaded;
            Unloaded += control_Unloaded;

            // everything is put within a grid object, the control's only child
            _grid = new Grid();
            _grid.AddGridRows(GridLength.Auto, GridLength.Auto, GridLength.Auto);
            Content = _grid;

            _pnlItems.AddToGrid(_grid, 0, 1, 1, 1);

            _btnAdd = ControlFactories.CreateImageTextButton("Add more values", ResourceHelper.GetImageSource("Add"), null, 25, 16, 16, new Thickness(0, 3, 0, 3), null, HorizontalAlignment.Center, VerticalAlignment.Center, null, Orientation.Horizontal, null, btnAdd_Click);
            _btnAdd.AddToGrid(_grid, 0, 2, 1, 1);

            Refresh();
        }

        private void control_Loaded(object sender, RoutedEventArgs e)
        {
            // This cannot be done in the constructor because then the control remains in memory and that could lead to memory leaks
            ClipboardMonitor.Instance.ClipboardChanged += clipboardMonitor_ClipboardChanged;
        }

        private void control_Unloaded(object sender, RoutedEventArgs e)
        {
            // Mirrors control_Loaded, so each load/unload cycle adds and removes exactly one
            // clipboard handler.
            ClipboardMonitor.Instance.ClipboardChanged -= clipboardMonitor_ClipboardChanged;
        }

        private void clipboardMonitor_ClipboardChanged(object? sender, EventArgs e)
        {
            // Hosts can listen to this to query CanPaste again.
            OnCanPasteChanged(e);
        }


        /// <summary>
        /// (Re)builds the control based on the internal collection.
        /// </summary>
        public void Refresh()
        {
            // A full rebuild: all rows are discarded and recreated from _items. Because AddItem
            // focuses each new text box, focus ends up on the last row.
            _pnlItems.Children.Clear();
            foreach (string item in _items)
            {
                AddItem(item);
            }
            // Enabling the Add button depends on the new count, and read-only state has to be
            // applied again because the rows are new controls.
            SetAvailabilityOfControls();
            if (_isReadOnly)
            {
                MakeReadOnly(_hideEditButtons);
            }
        }


        /// <summary>
        /// Adds an item (row) to the control (to the end). "Read-only" state is not checked when doing this.
        /// </summary>
        private void AddItem(string text)
        {
            // panel to hold items in one row
            bool isEnabled = true;
            DockPanel dockPanel = ControlFactories.CreateDockPanel(isEnabled);

            // Every keystroke goes through txt_TextChanged, which copies the text into the
            // matching collection slot.
            TextBoxEx txt = ControlFactories.CreateSingleLineTextBoxEx(text, null, 24, new Thickness(0, 3, 0, 3), HorizontalAlignment.Stretch, VerticalAlignment.Center, txt_TextChanged, false);
            txt.LostFocus += txt_LostFocus;
            if (_entryHelperCallback != null)
            {
                txt.ConfigureEntryHelperButton(_entryHelperImage, _entryHelperToolTipText, _entryHelperCallback);
                txt.EnableEntryHelperButton(_areEntryHelperButtonsEnabled);
            }

            // "Remove" button
            ImageButton btn = ControlFactories.CreateImageButton(ResourceHelper.GetImageSource("Remove"), "Remove", 24, 24, 16, 16, null, null, null, true, HorizontalAlignment.Left, VerticalAlignment.Center, null, null, btnRemove_Click);
            btn.ImageMargin = 2;

            // The button is added before the text box so that, under DockPanel's last-child-fill
            // layout, the text box takes the width left over after the remove button.
            DockPanel.SetDock(txt, Dock.Left);
            DockPanel.SetDock(btn, Dock.Right);
            dockPanel.Children.Add(btn);
            dockPanel.Children.Add(txt);

            _pnlItems.Children.Add(dockPanel);

            // focus on the text of the last added item
            txt.Focus();
        }

        #endregion

        #region Validation code

        /// <summary>
        /// Validates the contents of the list and controls its current parameters.
        /// </summary>
        public bool Validate(string itemNames = "values", string itemName = "value", Action? beforeMessageCallback = null)
        {
            // The checks run in order (required, empty rows, duplicates) and stop at the first
            // failure. Each failure calls beforeMessageCallback, focuses the offending control,
            // shows a message and returns false. itemName fills the messages, and itemNames is
            // only passed to the duplicate check.
            if (IsRequired && (_items.IsListNullOrEmpty()))
            {
                if (beforeMessageCallback != null)
                {
                    beforeMessageCallback();
                }
                _btnAdd.Focus();
                MessageBoxHelper.ErrorMessageBox($"Please add at least one {itemName}.", this);
                return false;
            }

            if (!AllowEmpty)
            {
                // This reads the text boxes rather than _items; the two agree because
                // txt_TextChanged writes each edit back.
                foreach (DockPanel pnl in _pnlItems.Children.OfType<DockPanel>())
                {
                    TextBoxEx? txt = pnl.Children.OfType<TextBoxEx>().FirstOrDefault();
                    if (txt != null && string.IsNullOrWhiteSpace(txt.Text))
                    {
                        if (beforeMessageCallback != null)
                        {
                            beforeMessageCallback();
                        }
                        txt.Focus();
                        MessageBoxHelper.ErrorMessageBox($"{itemName.UppercaseFirst()} is not specified.", this);
                        return false;
                    }
                }
            }

            // FindTextBox is passed so the helper can locate the row that holds a given value.
            if (!AllowDuplicates && !DesktopValidationUtil.ValidateDuplicateNames(_items, FindTextBox, itemNames, itemName, beforeMessageCallback))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Finds the text box with the specified text.
        /// </summary>
        private TextBox? FindTextBox(string? text)
        {
            // Matches with a case-sensitive equality test and returns the first row found, so with
            // duplicate values the earliest row wins.
            foreach (DockPanel pnl in _pnlItems.Children.OfType<DockPanel>())
            {
                TextBoxEx? txt = pnl.Children.OfType<TextBoxEx>().FirstOrDefault();
                if (txt != null && txt.Text == text)
                {
                    return txt;
                }
            }
            return null;
        }

        #endregion

        #region Event handling code

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Detached so that RemoveAt doesn't trigger a full Refresh. The collection entry and
            // its row are removed together, which keeps them aligned.
            _items.CollectionChanged -= items_CollectionChanged;
            DockPanel pnl = (DockPanel)((ImageButton)sender).Parent;
            // For example, clicking remove on the third row gives pos 2: _items.RemoveAt(2) and
            // removing that panel leave rows and items still matched.
            int pos = _pnlItems.Children.OfType<DockPanel>().ToList().IndexOf(pnl);
            Items.RemoveAt(pos);
            _pnlItems.Children.Remove(pnl);
            _items.CollectionChanged += items_CollectionChanged;

            SetAvailabilityOfControls();
            OnItemsChanged(EventArgs.Empty);
        }


        private async void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The handler stays detached across the await, and it is reattached on both the cancel
            // path and the normal path.
            _items.CollectionChanged -= items_CollectionChanged;
            string text = string.Empty;
            if (AddItemCallback != null)
            {
                text = await AddItemCallback();
                if (string.IsNullOrEmpty(text))
                {
                    _items.CollectionChanged += items_CollectionChanged;
                    return;
                }
            }

            // The new value and its row are both appended at the end, so their indexes match;
            // AddItem also focuses the new text box.
            _items.Add(text);
            AddItem(text);
            _items.CollectionChanged += items_CollectionChanged;

            // With MaxCount set to 3, adding the third value disables the Add button.
            SetAvailabilityOfControls();
            OnItemsChanged(EventArgs.Empty);
        }


        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Detached so that this per-keystroke write doesn't rebuild the rows and steal focus
            // from the text box being edited.
            _items.CollectionChanged -= items_CollectionChanged;
            TextBoxEx txt = (TextBoxEx)sender;
            DockPanel pnl = (DockPanel)txt.Parent;
            int pos = _pnlItems.Children.OfType<DockPanel>().ToList().IndexOf(pnl);
            // For example, typing in the second row stores the text in _items[1].
            _items[pos] = txt.Text;
            _items.CollectionChanged += items_CollectionChanged;

            // A text edit raises PropertyChanged, not ItemsChanged; ItemsChanged is kept for
            // adding, removing, clearing and pasting.
            OnPropertyChanged(EventArgs.Empty);
        }


        private void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            OnItemLostFocus(EventArgs.Empty);
        }


        #endregion

        #region Public properties and methods

        /// <summary>
        /// The list of items to display.
        /// </summary>
        public StringCollection Items
        {
            // The getter returns the live collection, so changes a caller makes through it reach
            // the rows via CollectionChanged and Refresh.
            get
            {
                return _items;
            }
            set
            {
                // The handler is moved from the old collection to the new one, so changes to a
                // collection that has been replaced no longer rebuild this control.
                if (_items != null)
                {
                    _items.CollectionChanged -= items_CollectionChanged;
                }
                _items = value;
                Refresh();
                if (_items != null)
                {
                    _items.CollectionChanged += items_CollectionChanged;
                }
                if (_isReadOnly)
                {
                    MakeReadOnly(_hideEditButtons);
                }
                // Assigning Items raises PropertyChanged only; callers such as PasteItems raise
                // ItemsChanged themselves.
                OnPropertyChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// The maximum number of items contained in the control.
        /// </summary>
        public int? MaxCount
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the text on the Add button.
        /// </summary>
        public string AddButtonText
        {
            get
            {
                return _btnAdd.Text;
            }
            set
            {
                _btnAdd.Text = value;
            }
        }


        private void items_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change made to the collection from outside rebuilds all rows.
            Refresh();
        }


        private void SetAvailabilityOfControls()
        {
            if (MaxCount.HasValue)
            {
                // For example, with MaxCount 3: three items disable Add, and removing one (2 < 3)
                // enables it again.
                _btnAdd.IsEnabled = _items.Count < MaxCount.Value;
            }
        }


        public void Clear()
        {
            // Clear goes through CollectionChanged, so Refresh empties the rows and updates the
            // Add button before ItemsChanged is raised.
            Items.Clear();
            OnItemsChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Reordering only makes sense with at least two items.
        /// </summary>
        public bool CanReorder => _items != null && _items.Count > 1;


        public bool Reorder()
        {
            // The live Items collection is passed, and the dialog's result is returned.
            return ReorderDialog<string>.ShowDialog(Items, string.Empty, "Unspecified", "Reorder values", null, null, Window.GetWindow(this));
        }


        public bool HasItems => !_items.IsListNullOrEmpty();


        /// <summary>
        /// Copies items to the clipboard.
        /// </summary>
        public void CopyItems(string separator = "\r\n")
        {
            if (!_items.IsListNullOrEmpty())
            {
                ClipboardHelper.Copy(string.Join(separator, _items), this);
            }
        }


        /// <summary>
        /// Pastes items from the clipboard.
        /// </summary>
        public async Task<string> PasteItems(DecimalSeparator defaultDecimalSeparator)
        {
            try
            {
                string header = string.Empty;
                bool noHeader = false;
                DecimalSeparator decimalSeparator = defaultDecimalSeparator;
                if (!PasteListDialog.ShowPasteListDialog(ref decimalSeparator, out ThousandSeparator thousandSeparator, ref noHeader, out bool replaceList, Window.GetWindow(this)))
                {
                    return string.Empty;
                }

                // Without MaxCount, int.MaxValue makes every cap below a no-op.
                int max = MaxCount ?? int.MaxValue;
                string txt = Clipboard.GetText();
                if (!string.IsNullOrEmpty(txt))
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    ProgressManager.ShowProgressWindow("Pasting data", null, Window.GetWindow(this), 500);
                    // Parsing runs on a worker thread so the UI can show the progress window
                    // meanwhile; the method resumes on the caller's context afterwards.
                    FSContracts.Dataset ds = await Task.Run(() => DataDrivers.Text.NewClipboardTextImportDriver.ParseDataset(txt, true, new TextSeparator(TextSeparatorType.Auto), decimalSeparator, thousandSeparator));
                    ProgressManager.HideProgressWindow();
                    // A single row that is treated as a header leaves no values to paste.
                    if (ds.IsEmpty || (ds.Length == 1 && !noHeader))
                    {
                        Mouse.OverrideCursor = null;
                        MessageBoxHelper.InformationMessageBox("There are no values to paste.", this);
                    }
                    else
                    {
                        // 1st column
                        List<string> pastedValues = new List<string>();
                        // With a header, row 0 is skipped. For example, ds.Length 4 gives rows
                        // 1..3, which is three values. Empty cells become empty strings so every
                        // data row keeps its place.
                        for (int textRow = noHeader ? 0 : 1; textRow <= ds.Length - 1; textRow++)
                        {
                            FSContracts.Cell cell = ds.RefCell(0, textRow);
                            if (!cell.IsEmpty)
                            {
                                pastedValues.Add(cell.ToString());
                            }
                            else
                            {
                                pastedValues.Add(string.Empty);
                            }
                        }
                        Mouse.OverrideCursor = null;

                        if (replaceList)
                        {
                            if (!noHeader)
                            {
                                FSContracts.Cell hdr = ds.RefCell(0, 0);
                                header = !hdr.IsEmpty ? hdr.ToString() : string.Empty;
                            }
                            StringCollection newItems = new StringCollection();
                            // For example, with max 5 and 8 pasted values, only the first 5 are
                            // kept and the message below is shown.
                            newItems.AddRange(pastedValues.Take(max));
                            Items = newItems;
                            SetAvailabilityOfControls();
                            OnItemsChanged(EventArgs.Empty);

                            if (pastedValues.Count > max)
                            {
                                MessageBoxHelper.InformationMessageBox($"Couldn't paste all values. Only the first {max} were pasted so that the number of values wouldn't exceed the allowed maximum.", this);
                            }
                        }
                        else
                        {
                            // The combined list is built on a clone and then assigned through
                            // Items, so the rows are rebuilt once instead of once per added value.
                            StringCollection existingItems = Items.Clone();
                            int pasteLen = pastedValues.Count;
                            // For example, with max 10, 7 existing and 5 pasted values, pasteLen
                            // becomes 3. With 10 or more existing values it is 0 or negative, and
                            // nothing is appended.
                            if (existingItems.Count + pastedValues.Count > max)
                            {
                                pasteLen = max - existingItems.Count;
                            }
                            if (pasteLen <= 0)
                            {
                                MessageBoxHelper.ErrorMessageBox($"Can't append values to the list. The list already contains maximum allowed number of values {max}.", this);
                            }
                            else
                            {
                                for (int i = 0; i <= pasteLen - 1; i++)
                                {
                                    existingItems.Add(pastedValues[i]);
                                }
                                Items = existingItems;
                                SetAvailabilityOfControls();
                                OnItemsChanged(EventArgs.Empty);

                                if (pasteLen != pastedValues.Count)
                                {
                                    string wasWere = pasteLen == 1 ? "was" : "were";
                                    MessageBoxHelper.InformationMessageBox($"Couldn't paste all values. Only the first {ContractsUtil.QuantityString(pasteLen, "value")} {wasWere} pasted so that the list wouldn't exceed the maximum allowed number of values ({max}).", this);
                                }
                            }
                        }

                    }
                }
                return header;
            }
            catch (Exception ex)
            {
                // The cursor and progress window are reset even if they were never set, and the
                // error text is shown instead of being rethrown.
                Mouse.OverrideCursor = null;
                ProgressManager.HideProgressWindow();
                MessageBoxHelper.ErrorMessageBox("An error has occurred:\r\n" + ex.Message, this);
                return string.Empty;
            }
        }


        /// <summary>
        /// Determines if text can be pasted from the clipboard.
        /// </summary>
        public bool CanPaste => WpfUtil.ClipboardContainsText();


        /// <summary>
        /// SetAvailabilityOfControls overwrites a value set here whenever MaxCount is set and the
        /// item count changes.
        /// </summary>
        public bool CanAdd
        {
            get { return _btnAdd.IsEnabled; }
            set { _btnAdd.IsEnabled = value; }
        }


        /// <summary>
        /// Read-only state is sticky: it is stored so rebuilt rows get it too. hideEditButtons
        /// chooses between hiding the Add and remove buttons and merely disabling them.
        /// </summary>
        public void MakeReadOnly(bool hideEditButtons)
        {
            _isReadOnly = true;
            _hideEditButtons = hideEditButtons;

            if (_hideEditButtons)
                WpfUtil.SetVisibility(false, _btnAdd);
            else
                WpfUtil.EnableControls(false, _btnAdd);

            foreach (DockPanel pnl in _pnlItems.Children.OfType<DockPanel>())
            {
                TextBoxEx? txt = pnl.Children.OfType<TextBoxEx>().FirstOrDefault();
                if (txt != null)
                {
                    txt.IsReadOnly = true;
                }

                Button? btnRemove = pnl.Children.OfType<Button>().FirstOrDefault();
                if (btnRemove != null)
                {
                    if (hideEditButtons)
                        WpfUtil.SetVisibility(false, btnRemove);
                    else
                        WpfUtil.EnableControls(false, btnRemove);
                }
            }
        }


        /// <summary>
        /// The settings are stored for rows created later, and applied at once to existing rows
        /// when click is non-null; existing rows are left as they are otherwise.
        /// </summary>
        public void ConfigureEntryHelperButtons(ImageSource image, string toolTipText, Func<string, string> click)
        {
            _entryHelperImage = image;
            _entryHelperToolTipText = toolTipText;
            _entryHelperCallback = click;
            if (_entryHelperCallback != null)
            {
                foreach (DockPanel pnl in _pnlItems.Children.OfType<DockPanel>())
                {
                    pnl.Children.OfType<TextBoxEx>().FirstOrDefault()?.ConfigureEntryHelperButton(_entryHelperImage, _entryHelperToolTipText, click);
                }
            }
        }

        public void EnableEntryHelperButtons(bool isEnabled)
        {
            // Stored so that rows created later by AddItem start with the same enabled state.
            _areEntryHelperButtonsEnabled = isEnabled;
            foreach (DockPanel pnl in _pnlItems.Children.OfType<DockPanel>())
            {
                pnl.Children.OfType<TextBoxEx>().FirstOrDefault()?.EnableEntryHelperButton(isEnabled);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised on every text edit and on every assignment of Items.
        /// </summary>
        public event EventHandler? PropertyChanged;

        public event EventHandler? ItemLostFocus;

        /// <summary>
        /// Raised after add, remove, clear and paste.
        /// </summary>
        public event EventHandler? ItemsChanged;

        public event EventHandler? CanPasteChanged;

        protected virtual void OnPropertyChanged(EventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        protected virtual void OnItemLostFocus(EventArgs e)
        {
            ItemLostFocus?.Invoke(this, e);
        }

        protected virtual void OnItemsChanged(EventArgs e)
        {
            ItemsChanged?.Invoke(this, e);
        }

        protected virtual void OnCanPasteChanged(EventArgs e)
        {
            CanPasteChanged?.Invoke(this, e);
        }

        #endregion

    }
}
