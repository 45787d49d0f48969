/*
 * Scrollable vertical list that lets the user reorder an IList<T> in place, with up and down
 * buttons on each row and drag and drop between rows. Assigning ItemsSource builds one display
 * item and one row control per element, in the same order, and Refresh lays the rows out. Every
 * move applies the same remove-and-insert to both the display list and the source list, so
 * position i in one matches position i in the other. Dragging shows an insertion adorner above or
 * below the hovered row, and a drop turns that position into a target index for Move. HasChanges
 * records whether any move succeeded since the last source assignment.
 */
using Renmerix.Adorners;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Renmerix.Reorder
{
    internal class ReorderItemsControl<T> : Controls.ScrollViewerEx
    {
        #region fields
        private readonly StackPanel _stackPanel;
        /// <summary>
        /// Kept index-aligned with ItemsSource; the on-screen row order is read from this list.
        /// </summary>
        private readonly List<ReorderDisplayItem> _displayItems = new List<ReorderDisplayItem>();
        /// <summary>
        /// Each display item's row control is built once in Prepare and reused by every Refresh.
        /// </summary>
        private readonly Dictionary<ReorderDisplayItem, ReorderItemControl> _itemControls = new Dictionary<ReorderDisplayItem, ReorderItemControl>();
        private IList<T>? _itemsSource;
        private ReorderDisplayItem? _selectedItem;
        private readonly FastPropertyGetter _propertyGetter;
        private HorizontalInsertionAdorner? _insertionAdorner;
        /// <summary>
        /// DragEnter and DragOver set this flag and DragLeave clears it; the deferred check in
        /// DragLeave reads it to decide whether the adorner can go.
        /// </summary>
        private bool _dragInProgress;
        #endregion fields
        #region public properties

        /// <summary>
        /// Caption given to elements whose text is null or whitespace.
        /// </summary>
        public string UntitledText { get; set; } = "Untitled";
        /// <summary>
        /// Name of the property read for each row's text; an empty or null name makes the element
        /// itself supply the text through ToString.
        /// </summary>
        public string TextPropertyName { get; set; }= "Name";
        public Func<T, ImageSource?> GetImageCallback
        {
            get; set;
        }

        public Func<T, string?> GetImageToolTipCallback
        {
            get; set;
        }
        public bool HasChanges
        {
            get; set;
        }

        #endregion public properties

        #region public methods

        public ReorderItemsControl()
        {
            Focusable = false;
            _stackPanel = ControlFactories.CreateStackPanel(Orientation.Vertical, hAlign: HorizontalAlignment.Stretch, vAlign: VerticalAlignment.Stretch
                , background: (Brush)FindResource("NormalBackgroundBrush"));
            Content = _stackPanel;
            // Scrolls by pixels instead of by whole children.
            CanContentScroll = false;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            InitializeAutoScroll();
            // Row text is looked up against T as a type, so the getter is built once here.
            _propertyGetter = new FastPropertyGetter(typeof(T));
        }
        
        /// <summary>
        /// Iterates ItemsSource, so it needs a non-null list; the ItemsSource setter calls it right
        /// after assignment.
        /// </summary>
        private void Prepare()
        {
            _displayItems.Clear();
            // Untitled rows are numbered 1, 2, 3 in list order; names "A", "", null become A,
            // untitled 1, untitled 2.
            int unnamedIndex = 0;
            foreach (T item in ItemsSource)
            {
                object value = string.IsNullOrEmpty(TextPropertyName) ? item! : _propertyGetter.Get(item!, TextPropertyName);
                ReorderDisplayItem? displayItem = null;
                if (value is null || string.IsNullOrWhiteSpace(value.ToString()))
                {
                    displayItem = new ReorderDisplayItem(++unnamedIndex, UntitledText);
                }
                else
                {
                    displayItem = new ReorderDisplayItem(value!.ToString());
                }
                if (GetImageCallback is not null)
                {
                    displayItem.Image = GetImageCallback.Invoke(item);
                }
                if(GetImageToolTipCallback is not null)
                {
                    displayItem.ImageToolTip = GetImageToolTipCallback.Invoke(item);
                }
                _displayItems.Add(displayItem);
                ReorderItemControl ctlItem = new ReorderItemControl()
                {
                    Tag = displayItem,                   
                    Text = displayItem.DisplayText, 
                    Image = displayItem.Image,
                    ImageToolTip = displayItem.ImageToolTip,
                };
                // Untitled rows are drawn in the disabled text brush and in italics to set them
                // apart from named ones.
                if (displayItem.UntitledIndex.HasValue)
                {
                    ctlItem.Foreground = (Brush)FindResource("DisabledTextBrush");
                    ctlItem.FontStyle = FontStyles.Italic;
                }
                // A large mouse move and an explicit drag request both start the same drag.
                ctlItem.BigMouseMove += ctlItem_BigMouseMove;
                ctlItem.Selected += ctlItem_Selected;
                ctlItem.MoveUpRequest += ctlItem_MoveUpRequest;
                ctlItem.MoveDownRequest += ctlItem_MoveDownRequest;
                ctlItem.DragRequest += ctlItem_DragRequest;
                ctlItem.DragEnter += ctlItem_DragEnter;
                ctlItem.DragLeave += ctlItem_DragLeave;
                ctlItem.DragOver += ctlItem_DragOver;
                ctlItem.Drop += ctlItem_Drop;
                _itemControls.Add(displayItem, ctlItem);
            }
        }
        
        public void Refresh()
        {
            // Children are removed first, so an empty or null source leaves an empty panel.
            _stackPanel.Children.Clear();
            if (null == ItemsSource || CollectionUtil.IsListNullOrEmpty((IList)ItemsSource)) return;
            for (int i = 0; i <= ItemsSource.Count - 1; i++)
            {
                ReorderDisplayItem displayItem = _displayItems[i];
                // Only the first row gets a 5 pixel top margin; every row keeps 5 on each side and
                // 4 below.
                double margin = _stackPanel.Children.Count == 0 ? 5 : 0;
                ReorderItemControl ctlItem = _itemControls[displayItem];
                ctlItem.Margin = new Thickness(5, margin, 5, 4);
                // Reapplies the highlight, since the controls were just re-added.
                ctlItem.IsSelected = displayItem.Equals(_selectedItem);
                _stackPanel.Children.Add(ctlItem);
            }
            // Runs after every layout because a move can change which rows are first and last.
            SetVisibilityOfReorderZones();
        }
        
        #endregion public methods

        #region event handlers

        private void ctlItem_Selected(object? sender, EventArgs e)
        {
            ReorderItemControl ctlItem = (ReorderItemControl)sender!;
            _selectedItem = (ReorderDisplayItem)ctlItem.Tag;
            // Single selection: every other row in the panel is deselected.
            var items = _stackPanel.Children.OfType<ReorderItemControl>().Except(new[] { ctlItem }).ToList();
            items.ForEach(obj =>
            {
                obj.IsSelected = false;
            });
        }
        
        private void ctlItem_MoveUpRequest(object? sender, EventArgs e)
        {
            try
            {
                ReorderItemControl ctlItem = (ReorderItemControl)sender!;
                ReorderDisplayItem displayItem = (ReorderDisplayItem)ctlItem.Tag;
                if (MoveUp(displayItem))
                {
                    // Refresh re-adds the same control, which is then scrolled into view and given
                    // focus so further presses act on the same row.
                    Refresh();
                    ctlItem = FindItemControl(displayItem);
                    if (ctlItem is not null)
                    {
                        ctlItem.BringIntoView();
                        ctlItem.FocusUp();
                    }
                    // Set only when a move really happened; a press on the top row returns false
                    // and leaves this unchanged.
                    HasChanges = true;
                }
            }
            catch (Exception ex)
            {
                OnOperationException(ex);
            }
        }
        
        private void ctlItem_MoveDownRequest(object? sender, EventArgs e)
        {
            try
            {
                ReorderItemControl ctlItem = (ReorderItemControl)sender!;
                ReorderDisplayItem displayItem = (ReorderDisplayItem)ctlItem.Tag;
                if (MoveDown(displayItem))
                {
                    Refresh();
                    ctlItem = FindItemControl(displayItem);
                    if (ctlItem is not null)
                    {
                        ctlItem.BringIntoView();
                        ctlItem.FocusDown();
                    }
                    HasChanges = true;
                }
            }
            catch (Exception ex)
            {
                OnOperationException(ex);
            }
        }
        
        private bool MoveUp(ReorderDisplayItem displayItem)
        {
            int index = _displayItems.IndexOf(displayItem);
            // The top row, or an item not found (-1), cannot move up.
            if (index <= 0)
                return false;
            _displayItems.RemoveAt(index);
            _displayItems.Insert(index - 1, displayItem);
            // The index comes from the display list; the alignment rule makes it the same
            // element's index in ItemsSource. For example, index 2 moves to 1 and swaps with its
            // upper neighbour.
            T item = ItemsSource[index];
            ItemsSource.RemoveAt(index);
            ItemsSource.Insert(index - 1, item);
            return true;
        }
        
        private bool MoveDown(ReorderDisplayItem displayItem)
        {
            int index = _displayItems.IndexOf(displayItem);
            // An item not found, or the last row, cannot move down.
            if (index == -1 || index == _displayItems.Count - 1)
                return false;
            _displayItems.RemoveAt(index);
            _displayItems.Insert(index + 1, displayItem);
            T item = ItemsSource[index];
            ItemsSource.RemoveAt(index);
            ItemsSource.Insert(index + 1, item);
            return true;
        }
        
        /// <summary>
        /// newIndex is a position in the list after the source is removed, which is why Drop
        /// adjusts the target index first; a newIndex past the last slot returns false.
        /// </summary>
        public bool Move(ReorderDisplayItem displayItem, int newIndex)
        {
            int index = _displayItems.IndexOf(displayItem);
            if (index == -1 || newIndex > ItemsSource!.Count - 1)
                return false;
            _displayItems.RemoveAt(index);
            _displayItems.Insert(newIndex, displayItem);
            T item = ItemsSource[index];
            ItemsSource.RemoveAt(index);
            ItemsSource.Insert(newIndex, item);
            return true;
        }

        // force visibility of move up/down buttons or reorder zones
        private void SetVisibilityOfReorderZones()
        {
            var itemCtls = _stackPanel.Children.OfType<ReorderItemControl>();
            foreach (ReorderItemControl ctlItem in itemCtls)
            {
                // Compared by reference with the panel's first and last children, so the order of
                // Children decides.
                bool isFirst = ctlItem == _stackPanel.Children[0];
                bool isLast = ctlItem == _stackPanel.Children[_stackPanel.Children.Count - 1];
                // A single row gets neither button.
                bool isSingle = _stackPanel.Children.Count == 1;
                bool canMoveDown = !isLast && !isSingle;
                bool canMoveUp = !isFirst && !isSingle;
                ctlItem.SetVisibilityOfControls(canMoveDown, canMoveUp);
            }
        }
        
        private ReorderItemControl? FindItemControl(ReorderDisplayItem displayItem)
        {
            // Matches the Tag by reference; SingleOrDefault returns null when the item is not
            // shown.
            return _stackPanel.Children.OfType<ReorderItemControl>().SingleOrDefault(ctl => ctl.Tag == displayItem);
        }
        #endregion event handlers

        #region properties
        #nullable disable        
        public IList<T> ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                // Rebuilds the display items and row controls but does not lay them out; Refresh
                // must follow for the list to appear.
                Prepare();
                // A new source starts with no pending changes.
                HasChanges = false;
            }
        }
        #nullable restore
        #endregion properties

        #region overrides

        protected override void OnDragEnter(DragEventArgs e)
        {
            EnableAutoScroll();
            base.OnDragEnter(e);
        }
        
        protected override void OnDragLeave(DragEventArgs e)
        {
            DisableAutoScroll();
            base.OnDragLeave(e);
        }
        
        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            // Drags carrying other data neither auto-scroll nor reach the base handler.
            if (!e.Data.GetDataPresent(typeof(ReorderDisplayItem)))
                return;

            AutoScroll(e);
            base.OnPreviewDragOver(e);
        }

        #endregion overrides

        #region reorder
        
        private void ctlItem_BigMouseMove(object? sender, MouseEventArgs e)
        {
            ctlItem_DragRequest(sender, e);
        }
        
        private void ctlItem_DragRequest(object? sender, EventArgs e)
        {
            ReorderItemControl ctlItem = (ReorderItemControl)sender!;
            // The display item itself is the drag payload, which DragOver and Drop read back;
            // DoDragDrop returns only when the drag ends.
            DragDrop.DoDragDrop(ctlItem, ctlItem.Tag, DragDropEffects.Move);
        }

        // source is moving over target
        private void ctlItem_DragOver(object sender, DragEventArgs e)
        {
            _dragInProgress = true;
            // Starts as no-drop, so foreign data, or hovering the source's own row, keeps the
            // no-drop effect.
            e.Effects = DragDropEffects.None;
           
            if (e.Data.GetDataPresent(typeof(ReorderDisplayItem)))
            {
                ReorderItemControl ctlItem = (ReorderItemControl)sender;
                ReorderDisplayItem displayItemTarget = (ReorderDisplayItem)ctlItem.Tag;
                ReorderDisplayItem? displayItemSource = e.Data.SafeGetFromDataObject<ReorderDisplayItem>(); ;
                if(displayItemSource is null) return;

                if (displayItemTarget.Equals(displayItemSource))
                    return;

                int indexTarget = _displayItems.IndexOf(displayItemTarget);
                int indexSource = _displayItems.IndexOf(displayItemSource);
                Point position = e.GetPosition(ctlItem);
                // The lower half of the row means insert after it; the upper half means insert
                // before it.
                bool afterItem = position.Y > ctlItem.ActualHeight / 2;

                // check move only
                if (afterItem && indexTarget == indexSource - 1)
                {
                    // Below the row just above the source, or above the row just below it, is the
                    // source's own slot, so no adorner is shown; with A B C and C dragged, the
                    // lower half of B is such a spot.
                    RemoveInsertionAdorner();
                    e.Handled = true;
                    return;
                }
                if (!afterItem && indexTarget == indexSource + 1)
                {
                    RemoveInsertionAdorner();
                    e.Handled = true;
                    return;
                }

                // hide/unhide adorner as needed
                if (_insertionAdorner == null || _insertionAdorner.AdornedElement != ctlItem || _insertionAdorner.ShowAfterElement != afterItem)
                {
                    // The adorner is rebuilt only when the hovered row or half changes; removing
                    // first is required because AddInsertionAdorner ignores calls while one
                    // exists.
                    RemoveInsertionAdorner();
                    AddInsertionAdorner(ctlItem, afterItem);
                }

                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
        }
        
        private void ctlItem_DragEnter(object sender, DragEventArgs e)
        {
            _dragInProgress = true;
        }
        
        private void ctlItem_DragLeave(object sender, DragEventArgs e)
        {
            DisableAutoScroll();
            if (e.Data.GetDataPresent(typeof(ReorderDisplayItem)))
            {
                ReorderItemControl ctlItem = (ReorderItemControl)sender;
                _dragInProgress = false;
#nullable disable
                // Removal is deferred to the dispatcher: if the drag enters or passes over another
                // row before this runs, the flag is set again and the adorner stays for that row's
                // DragOver to manage.
                ctlItem.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!_dragInProgress)
                        RemoveInsertionAdorner();
                }));
#nullable restore
                e.Handled = true;
            }
        }

        // source is dropped on target
        private void ctlItem_Drop(object sender, DragEventArgs e)
        {
            DisableAutoScroll();
            if (e.Data.GetDataPresent(typeof(ReorderDisplayItem)))
            {
                RemoveInsertionAdorner();
                ReorderItemControl ctlItem = (ReorderItemControl)sender;
                ReorderDisplayItem displayItemTarget = (ReorderDisplayItem)ctlItem.Tag;
                ReorderDisplayItem? displayItemSource = e.Data.SafeGetFromDataObject<ReorderDisplayItem>();
                if(displayItemSource is null) return;
                if (displayItemTarget.Equals(displayItemSource))
                    return;

                int indexTarget = _displayItems.IndexOf(displayItemTarget);
                int indexSource = _displayItems.IndexOf(displayItemSource);
                Point position = e.GetPosition(ctlItem);
                bool afterItem = position.Y > ctlItem.ActualHeight / 2;

                // correct index of target
                int newIndex = indexTarget;
                // Move counts positions after the source is removed, so a source above the target
                // shifts the slot up by one. With A B C D, A before C gives newIndex 1 and B A C
                // D; D after B gives 2 and A B D C; A after C keeps 2 and gives B C A D.
                if (!afterItem && indexSource < indexTarget)
                    newIndex = newIndex - 1;
                if (afterItem && indexSource > indexTarget)
                    newIndex = newIndex + 1;

                // move the item
                if(Move(displayItemSource, newIndex))
                {
                    Refresh();
                    HasChanges = true;
                }              

                e.Handled = true;
            }
        }
        #endregion reorder

        #region adorner

        public void AddInsertionAdorner(ReorderItemControl item, bool afterItem)
        {
            // Does nothing while an adorner exists, so callers remove the old one first.
            if (_insertionAdorner is not null)
                return;
            _insertionAdorner = new HorizontalInsertionAdorner(item, afterItem, 0, afterItem ? 2 : -2);
            item.BringIntoView();
            // The adorner layer is looked up for this control, not for the row.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            layer.Add(_insertionAdorner);
        }

        public void RemoveInsertionAdorner()
        {
            if (_insertionAdorner is null)
                return;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            layer.Remove(_insertionAdorner);
            _insertionAdorner = null;
        }

        #endregion

        #region events

        public event OperationExceptionEventHandler OperationException;

        protected virtual void OnOperationException(OperationExceptionEventArgs e)
        {
            OperationException?.Invoke(this, e);
        }

        /// <summary>
        /// Wraps the exception with an optional operation name; the move handlers report failures
        /// here instead of letting them escape the event.
        /// </summary>
        protected virtual void OnOperationException(Exception ex, string? operation = null)
        {
            OnOperationException(new OperationExceptionEventArgs(ex, operation));
        }
        #endregion events
    }
}
