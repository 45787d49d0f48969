using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Renmerix.CSContracts.Localization;
#nullable enable

namespace Renmerix.Controls.DataGrid {

	/// <summary>Represents a collection of columns in DataGrid control</summary>
	internal class DataGridColumnCollection : System.Collections.ObjectModel.Collection<DataGridColumn> {

		/// <summary>The enclosing data grid instance</summary>
		private DataGridControl _dataGrid;

		/// <summary>Adjustment ratio for column widths</summary>
		private double _widthAdjustmentRatio = 1;

		/// <summary>Creates instance of the collection</summary>
		public DataGridColumnCollection(DataGridControl dataGrid) {
			// The collection can be created before the grid exists; the DataGrid setter re-points
			// every column later.
			_dataGrid = dataGrid;
		}

		/// <summary>Gets or sets the enclosing data grid instance</summary>
		public DataGridControl DataGrid {
			get => _dataGrid;
			set {
				_dataGrid = value;
				// Columns already held keep the old grid reference unless re-pointed here, so
				// reassigning the collection to another grid stays consistent.
				foreach (var col in this) {
					col.DataGrid = _dataGrid;
				}
			}
		}

		/// <summary>Adds new column to the collection</summary>
		public void Add(string name, int width=80) {
			// Width is in pixels before the adjustment ratio applied by InsertItem.
			Add(new DataGridColumn(name, width));
		}

		/// <summary>Finds and returns a column by name. Returns null if not found.</summary>
		public DataGridColumn FindByName(string name) {
			// SingleOrDefault throws InvalidOperationException when two columns share a name, so
			// column names are expected to be unique.
			return this.SingleOrDefault(obj => obj.Name == name);
		}

		/// <summary>
		/// Adjusts widths of all columns by this ratio. Does not affect minimal and maximal widths.
		/// </summary>
		public void SetWidthAdjustmentRatio(double ratio) {
			// Stored so that columns added later receive the same ratio in InsertItem.
			_widthAdjustmentRatio = ratio;
			foreach (var col in this) {
				col.WidthAdjustmentRatio = _widthAdjustmentRatio;
			}
		}

		/// <summary>
		/// Collection&lt;T&gt;.Add and Insert both route here, so every column entering the
		/// collection gets the grid and the current ratio, whichever path added it.
		/// </summary>
		protected override void InsertItem(int index, DataGridColumn column) {
			column.DataGrid = _dataGrid;
			column.WidthAdjustmentRatio = _widthAdjustmentRatio;
			// Grid and ratio are set before insertion so the column is never in the collection
			// without them.
			base.InsertItem(index, column);
		}
	}

	/// <summary>Represents a modified WPF datagrid control</summary>
	internal class DataGridControl : System.Windows.Controls.UserControl {

		/// <summary>
		/// The default no data message, which is displayed on the colored background 
		/// when there below the rows, given there are rows to display below the columns 
		/// </summary>
		public static string DefaultNoDataMessage = Localizer.Localize("No data to display.");

		/// <summary>Grid area that displays values</summary>
		private readonly DataGridCellsArea _cellsArea;

		/// <summary>Scroll viewer that hosts the cell area</summary>
		private readonly ScrollViewerEx _scrollViewer;

		/// <summary>Parameterless constructor</summary>
		public DataGridControl() {

			// The control itself takes no keyboard focus; Focus is forwarded to the cells area
			// instead.
			IsTabStop = false;

			// Create the cells area
			_cellsArea = new DataGridCellsArea(this);

			// Create the scroll viewer, that hosts the cell area
			_scrollViewer = Renmerix.Util.ControlFactories.CreateScrollViewerEx(
				_cellsArea,
				horizontalScrollBarVisibility: ScrollBarVisibility.Auto,
				verticalScrollBarVisibility: ScrollBarVisibility.Auto
			);

			// Bubble up events
			_scrollViewer.HScrollBarPreviewMouseDown += (sender, e) => OnHScrollBarPreviewMouseDown( e);
			// Scroll viewer events are re-raised with this control as sender so callers never need
			// the inner viewer.
			_scrollViewer.VScrollBarPreviewMouseDown += (sender, e) => OnVScrollBarPreviewMouseDown(e);
			_scrollViewer.ScrollChanged += (sender, e) => OnScrollChanged(e);

			// Bind scroll owner
			_cellsArea.ScrollOwner = _scrollViewer;

			// Bubble up the cells area MouseDown
			_cellsArea.PreviewMouseDown += (sender, e) => OnCellsAreaPreviewMouseDown(e);

			// Add the scroll viewer to the control
			Content = _scrollViewer;

			// FindResource throws ResourceNotFoundException if the brush is not reachable from
			// this control or the application resources.
			Background = (Brush)FindResource("NormalBackgroundBrush");

		}

		/// <summary>Marks entire content as changed</summary>
		public void Update() {
			_cellsArea.Update();
		}

		/// <summary>Clears all</summary>
		public void Clear(bool clearColumns=true, bool update=true) {
			_cellsArea.Clear( clearColumns: clearColumns, update: update);
		}

		/// <summary>Scrolls view to the specified cell</summary>
		public bool EnsureVisible(int column, int row) {
			return _cellsArea.EnsureVisible(column, row);
		}

		/// <summary>Sets scroll offset to specified value</summary>
		public void SetScrollOffset(Point offset) {
			_cellsArea.SetScrollOffset(offset.X, offset.Y);
		}

		/// <summary>Scrolls view horizontally to specified column</summary>
		public void ScrollToColumn(int col) {
			_cellsArea.ScrollToColumn(col);
		}

		/// <summary>Scrolls view vertically to specified row</summary>
		public void ScrollToRow(int row) {
			_cellsArea.ScrollToRow(row);
		}

		/// <summary>Disallows scrolling</summary>
		public void DisallowScroll() {
			// Both flags are cleared before hiding the bars so the cells area stops reacting to
			// wheel and keyboard scrolling as well.
			_cellsArea.CanVerticallyScroll = false;
			_cellsArea.CanHorizontallyScroll = false;

			_scrollViewer.HideScrollBars();
		}

		/// <summary>Gets or sets columns</summary>
		public DataGridColumnCollection Columns {
			get {
				return _cellsArea.Columns;
			}
			set {
				// The new collection is bound to this grid before the cells area receives it, so
				// its columns are never rendered against another grid.
				value.DataGrid = this;
				_cellsArea.Columns = value;
			}
		}

		/// <summary>Gets or sets font name</summary>
		public string FontName {
			get => _cellsArea.FontName;
			set => _cellsArea.FontName = value;
		}

		/// <summary>Gets or sets font size</summary>
		public int FontSize {
			get => _cellsArea.FontSize;
			set => _cellsArea.FontSize = value;
		}

		/// <summary>Gets or sets row paddings in pixels</summary>
		public int RowPadding {
			get => _cellsArea.RowPadding;
			set => _cellsArea.RowPadding = value;
		}

		/// <summary>Gets or sets maximal number of displayable rows</summary>
		public int RowCount {
			// Cells are served through callbacks by index; this count bounds the row indexes
			// passed to them.
			get => _cellsArea.RowCount;
			set => _cellsArea.RowCount = value;
		}


		/// <summary>Gets or sets the active row</summary>
		public int ActiveRow {
			get => _cellsArea.ActiveRow;
			set => _cellsArea.ActiveRow = value;
		}

		/// <summary>Gets or sets the active column</summary>
		public int ActiveColumn {
			get => _cellsArea.ActiveColumn;
			set => _cellsArea.ActiveColumn = value;
		}

		/// <summary>Gets or sets collection of selected columns</summary>
		public SortedSet<int> SelectedColumns {
			// The set is sorted, so selected column indexes enumerate in ascending order.
			get => _cellsArea.SelectedColumns;
			set => _cellsArea.SelectedColumns = value;
		}

		/// <summary>Returns true if has one or more selected columns</summary>
		public bool HasSelectedColumns => _cellsArea.HasSelectedColumns;

		/// <summary>Returns true if has one and only one selected column</summary>
		public bool HasSingleSelectedColumn => _cellsArea.HasSingleSelectedColumn;

		/// <summary>Returns true if has more than one selected column</summary>
		public bool HasMultipleSelectedColumns => _cellsArea.HasMultipleSelectedColumns;

		/// <summary>Returns true when the selected columns are adjacent</summary>
		public bool HasAdjacentSelectedColumns => _cellsArea.HasAdjacentSelectedColumns;

		/// <summary>Gets or sets collection of selected rows</summary>
		public SortedSet<int> SelectedRows {
			get => _cellsArea.SelectedRows;
			set => _cellsArea.SelectedRows = value;
		}

		/// <summary>Returns true if has one or more selected rows</summary>
		public bool HasSelectedRows => _cellsArea.HasSelectedRows;

		/// <summary>Returns true when the selected rows are adjacent</summary>
		public bool HasAdjacentSelectedRows => _cellsArea.HasAdjacentSelectedRows;

		/// <summary>
		/// Makes specified column and row active
		/// </summary>
		/// <param name="col">Zero-based column index</param>
		/// <param name="row">Zero-based row index</param>
		public void ActivateColumnAndRow(int col, int row) {
			_cellsArea.ActivateColumnAndRow(col, row);
		}

		/// <summary>
		/// Causes columns to be unselected
		/// </summary>
		public void UnselectColumns() {
			_cellsArea.UnselectColumns();
		}

		/// <summary>True if has one or more columns</summary>
		public bool HasColumns => _cellsArea.HasColumns;

		/// <summary>Returns true if there are no columns and no rows</summary>
		public bool IsEmpty => !HasColumns && RowCount == 0;

		/// <summary>Gets or sets callback for getting cell text color and alignment</summary>
		public System.Func<int, int, Tuple<string, TextAlignment, Brush, Brush>> GetCellTextAlignmentColorCallback {
			// Called with column and row indexes; the tuple supplies text, alignment and two
			// brushes per cell.
			get => _cellsArea.GetCellTextAlignmentColorCallback;
			set => _cellsArea.GetCellTextAlignmentColorCallback = value;
		}

		/// <summary>Gets or sets callback for getting bold fonts</summary>
		public System.Func<int, int, bool> GetFontBoldCallback {
			get => _cellsArea.GetFontBoldCallback;
			set => _cellsArea.GetFontBoldCallback = value;
		}

		/// <summary>Gets or sets callback for getting columns headers color</summary>
		public System.Func<int, Brush?> GetColumnHeaderTextColorCallback {
			get => _cellsArea.GetColumnHeaderTextColorCallback;
			set => _cellsArea.GetColumnHeaderTextColorCallback = value;
		}

		/// <summary>Gets or sets callback called when column is resizing</summary>
		public System.Action<int, int> ColumnResizingCallback {
			get => _cellsArea.ColumnResizingCallback;
			set => _cellsArea.ColumnResizingCallback = value;
		}

		/// <summary>Gets or sets callback called when column has been resized</summary>
		public System.Action<int, int> ColumnResizedCallback {
			get => _cellsArea.ColumnResizedCallback;
			set => _cellsArea.ColumnResizedCallback = value;
		}

		/// <summary>
		/// Gets or sets callback called when selection is changing. 
		/// Return true to allow change.
		/// </summary>
		public System.Func<int, int, bool>? SelectionChangingCallback {
			// Nullable: when unset, no veto is applied to selection changes.
			get => _cellsArea.SelectionChangingCallback;
			set => _cellsArea.SelectionChangingCallback = value;
		}

		/// <summary>Gets or sets callback called when active cell has changed</summary>
		public System.Action ActiveCellChangedCallback {
			get => _cellsArea.ActiveCellChangedCallback;
			set => _cellsArea.ActiveCellChangedCallback = value;
		}

		/// <summary>Gets or sets callback called when selected columns have changed</summary>
		public System.Action SelectedColumnsChangedCallback {
			get => _cellsArea.SelectedColumnsChangedCallback;
			set => _cellsArea.SelectedColumnsChangedCallback = value;
		}

		/// <summary>Gets or sets callback called when selected rows have changed</summary>
		public System.Action SelectedRowsChangedCallback {
			get => _cellsArea.SelectedRowsChangedCallback;
			set => _cellsArea.SelectedRowsChangedCallback = value;
		}

		/// <summary>Gets or sets callback called when column header is clicked</summary>
		public System.Action<int> ColumnClickCallback {
			get => _cellsArea.ColumnClickCallback;
			set => _cellsArea.ColumnClickCallback = value;
		}

		/// <summary>Gets or sets callback called when column header is double clicked</summary>
		public System.Action<int> ColumnDoubleClickCallback {
			get => _cellsArea.ColumnDoubleClickCallback;
			set => _cellsArea.ColumnDoubleClickCallback = value;
		}

		/// <summary>Gets or sets callback called when a cell is clicked</summary>
		public System.Action CellClickCallback {
			get => _cellsArea.CellClickCallback;
			set => _cellsArea.CellClickCallback = value;
		}

		/// <summary>Gets or sets callback called when a cell is double clicked</summary>
		public System.Action CellDoubleClickCallback {
			get => _cellsArea.CellDoubleClickCallback;
			set => _cellsArea.CellDoubleClickCallback = value;
		}

		/// <summary>Gets or sets callback called when column dragging begins</summary>
		public System.Func<List<int>, System.Collections.IEnumerable>? GetColumnsDragObjectsCallback {
			get => _cellsArea.GetColumnsDragObjectsCallback;
			set => _cellsArea.GetColumnsDragObjectsCallback = value;
		}

		/// <summary>Gets or sets callback called when columns are dropped</summary>
		public System.Action<List<DataGridColumn>, int> ColumnsDropCallback {
			get => _cellsArea.ColumnsDropCallback;
			set => _cellsArea.ColumnsDropCallback = value;
		}

		/// <summary>Gets or sets callback called when rows are dropped</summary>
		public System.Action<DataGridRowDragData, int> RowsDropCallback {
			get => _cellsArea.RowsDropCallback;
			set => _cellsArea.RowsDropCallback = value;
		}

		/// <summary>Gets or sets callback called when column dragging begins</summary>
		public System.Action? ColumnsDragStartingCallback {
			get => _cellsArea.ColumnsDragStartingCallback;
			set => _cellsArea.ColumnsDragStartingCallback = value;
		}

		/// <summary>Gets or sets callback called when column dragging has completed</summary>
		public System.Action? ColumnsDragCompletedCallback {
			get => _cellsArea.ColumnsDragCompletedCallback;
			set => _cellsArea.ColumnsDragCompletedCallback = value;
		}

		/// <summary>Gets or sets callback called for row checked state checking</summary>
		public System.Func<int, bool>? IsRowCheckedCallback {
			get => _cellsArea.IsRowCheckedCallback;
			set => _cellsArea.IsRowCheckedCallback = value;
		}

		/// <summary>Gets or sets callback called for row checked state change</summary>
		public System.Action<int>? RowCheckedChangedCallback {
			get => _cellsArea.RowCheckedChangedCallback;
			set => _cellsArea.RowCheckedChangedCallback = value;
		}

		/// <summary>Gets or sets callback called for each cell to render it's background</summary>
		public System.Action<DrawingContext, int, int, Rect> RenderCellBackgroundCallback {
			get => _cellsArea.RenderCellBackgroundCallback;
			set => _cellsArea.RenderCellBackgroundCallback = value;
		}

		/// <summary>Gets or sets callback called for each cell to determine if cell has corner indicator</summary>
		public System.Func<int, int, bool>? CellHasCornerIndicatorCallback {
			get => _cellsArea.CellHasCornerIndicatorCallback;
			set => _cellsArea.CellHasCornerIndicatorCallback = value;
		}
		
		/// <summary>Gets or sets callback called for each cell to accept text value</summary>
		public System.Func<int, int, string, bool>? AcceptCellTextCallback {
			// Returns false to reject the edited text for the given column and row.
			get => _cellsArea.AcceptCellTextCallback;
			set => _cellsArea.AcceptCellTextCallback = value;
		}

		/// <summary>Gets or sets callback called before rendering</summary>
		public System.Action BeforeRenderCallback {
			get => _cellsArea.BeforeRenderCallback;
			set => _cellsArea.BeforeRenderCallback = value;
		}

		/// <summary>Gets or sets callback called after rendering</summary>
		public System.Action AfterRenderCallback {
			get => _cellsArea.AfterRenderCallback;
			set => _cellsArea.AfterRenderCallback = value;
		}

		/// <summary>Gets or sets the default background color of the control</summary>
		public Color BackColor {
			get => _cellsArea.BackColor;
			set => _cellsArea.BackColor = value;
		}

		/// <summary>Gets or sets the default background color of the cells area</summary>
		public Color CellBackColor {
			get => _cellsArea.CellBackColor;
			set => _cellsArea.CellBackColor = value;
		}

		/// <summary>Gets or sets the default text color of the cells</summary>
		public Color CellTextColor {
			get => _cellsArea.CellTextColor;
			set => _cellsArea.CellTextColor = value;
		}

		/// <summary>Gets or sets the default background color of header</summary>
		public Color HeaderBackColor {
			get => _cellsArea.HeaderBackColor;
			set => _cellsArea.HeaderBackColor = value;
		}

		/// <summary>Returns header text color</summary>
		public Color HeaderTextColor {
			get => _cellsArea.HeaderTextColor;
			set => _cellsArea.HeaderTextColor = value;
		}

		/// <summary>Gets or sets the color of grid lines</summary>
		public Color GridLineColor {
			get => _cellsArea.GridLineColor;
			set => _cellsArea.GridLineColor = value;
		}

		/// <summary>Gets or sets glyph color</summary>
		public Color GlyphColor {
			get => _cellsArea.GlyphColor;
			set => _cellsArea.GlyphColor = value;
		}

		/// <summary>Gets or sets active column header color</summary>
		public Color ActiveColumnBackColor {
			// The grid-level name differs from the cells area property; both refer to the header
			// back colour of the active column.
			get => _cellsArea.ActiveHeaderBackColor;
			set => _cellsArea.ActiveHeaderBackColor = value;
		}

		/// <summary>Gets or sets selected column header color</summary>
		public Color SelectedColumnBackColor {
			get => _cellsArea.SelectedHeaderBackColor;
			set => _cellsArea.SelectedHeaderBackColor = value;
		}

		/// <summary>Gets or sets active cell background color</summary>
		public Color ActiveCellBackColor {
			get => _cellsArea.ActiveCellBackColor;
			set => _cellsArea.ActiveCellBackColor = value;
		}

		/// <summary>Gets or sets selected cell background color</summary>
		public Color SelectedCellBackColor {
			get => _cellsArea.SelectedCellBackColor;
			set => _cellsArea.SelectedCellBackColor = value;
		}

		/// <summary>Gets or sets text color of selected header</summary>
		public Color SelectedHeaderTextColor {
			get => _cellsArea.SelectedHeaderTextColor;
			set => _cellsArea.SelectedHeaderTextColor = value;
		}

		/// <summary>Gets or sets text color of selected cell</summary>
		public Color SelectedCellTextColor {
			get => _cellsArea.SelectedCellTextColor;
			set => _cellsArea.SelectedCellTextColor = value;
		}

		/// <summary>Gets or sets whether allow column selection</summary>
		public bool AllowColumnSelection {
			get => _cellsArea.AllowColumnSelection;
			set => _cellsArea.AllowColumnSelection = value;
		}

		/// <summary>Gets or sets whether allow column drag</summary>
		public bool AllowColumnDrag {
			get => _cellsArea.AllowColumnDrag;
			set => _cellsArea.AllowColumnDrag = value;
		}

		/// <summary>Gets or sets whether allow column drop</summary>
		public bool AllowColumnDrop {
			get => _cellsArea.AllowColumnDrop;
			set => _cellsArea.AllowColumnDrop = value;
		}

		/// <summary>Gets or sets whether allow row selection</summary>
		public bool AllowRowSelection {
			get => _cellsArea.AllowRowSelection;
			set => _cellsArea.AllowRowSelection = value;
		}

		/// <summary>Gets or sets whether allow row drag</summary>
		public bool AllowRowDrag {
			get => _cellsArea.AllowRowDrag;
			set => _cellsArea.AllowRowDrag = value;
		}

		/// <summary>Gets or sets whether allow row drop</summary>
		public bool AllowRowDrop {
			get => _cellsArea.AllowRowDrop;
			set => _cellsArea.AllowRowDrop = value;
		}

		/// <summary>Gets or sets the minimal drag distance in pixels required to drag columns</summary>
		public int MinimumColumnDragDistance {
			get => _cellsArea.MinimumColumnDragDistance;
			set => _cellsArea.MinimumColumnDragDistance = value;
		}

		/// <summary>Gets or sets whether to show row headers</summary>
		public bool ShowRowHeaders {
			get => _cellsArea.ShowRowHeaders;
			set => _cellsArea.ShowRowHeaders = value;
		}

		/// <summary>Gets or sets whether to show the active cell rectangle</summary>
		public bool ShowActiveRectangle {
			get => _cellsArea.ShowActiveRectangle;
			set => _cellsArea.ShowActiveRectangle = value;
		}

		/// <summary>Gets or sets whether to show top and left grid lines</summary>
		public bool ShowTopLeftGridLines {
			get => _cellsArea.ShowTopLeftGridLines;
			set => _cellsArea.ShowTopLeftGridLines = value;
		}

		/// <summary>Gets or sets whether to show check box in row headers</summary>
		public bool HasCheckBoxes {
			get => _cellsArea.HasCheckBoxes;
			set => _cellsArea.HasCheckBoxes = value;
		}

		/// <summary>
		/// Gets or sets whether column has hover menu that displays hover button (a chevron button) and opens a menu 
		/// with actions on clicking the button. The sole intent is to provide an easy way to invoke column popup commands 
		/// such as "Remove", "Move" and so on. It has no other functional value for the grid, it does not raise commands and just
		/// opens the specified context menu.
		/// </summary>
		public bool HasColumnHoverMenu {
			get => _cellsArea.HasColumnHoverMenu;
			set => _cellsArea.HasColumnHoverMenu = value;
		}

		/// <summary>Gets or sets cell context menu</summary>
		public ContextMenu? CellContextMenu {
			get => _cellsArea.CellContextMenu;
			set => _cellsArea.CellContextMenu = value;
		}

		/// <summary>Gets or sets column context menu</summary>
		public ContextMenu? ColumnContextMenu {
			get => _cellsArea.ColumnContextMenu;
			set => _cellsArea.ColumnContextMenu = value;
		}

		/// <summary>Gets or sets row context menu</summary>
		public ContextMenu? RowContextMenu {
			get => _cellsArea.RowContextMenu;
			set => _cellsArea.RowContextMenu = value;
		}

		/// <summary>
		/// The message that's displayed on the colored background when there below the rows, 
		/// given there are rows to display below the columns 
		/// </summary>
		public string NoDataMessage {
			get => _cellsArea.NoDataMessage;
			set => _cellsArea.NoDataMessage = value;
		}

		/// <summary>
		/// Returns true if there is an active cell
		/// </summary>
		public bool HasActiveCell => _cellsArea.HasActiveCell;

		/// <summary>
		/// Return active column name
		/// </summary>
		public string GetActiveColumnName() {
			return _cellsArea.GetActiveColumnName();
		}

		/// <summary>Focuses the grid</summary>
		public new void Focus() {
			// Hides UIElement.Focus with new, so a call through a UIElement reference bypasses
			// this redirection.
			_cellsArea.Focus();
		}

		/// <summary>Resets sorting indicators</summary>
		public void ResetColumnSortIndicators() {
			// Only the indicator is reset; column order and data are not changed.
			foreach (var col in Columns) {
				col.SortIndicatorType = DataGridSortIndicatorType.None;
			}
		}

		/// <summary>Automatically resizes columns widths to fit current data</summary>
		public void FitColumns(int limitWidth = 1000) {
			// Limit is in pixels; a fitted column never grows past it, 1000 by default.
			_cellsArea.FitColumns(limitWidth);
		}

		/// <summary>Modifies width of the column to fit contents</summary>
		public void FitColumn(int col, int limitWidth = 1000) {
			_cellsArea.FitColumn(col, limitWidth);
		}

		/// <summary>Gets number of visible rows</summary>
		public int VisibleRowCount => _cellsArea.VisibleRowCount;

		/// <summary>Gets number of visible columns</summary>
		public int VisibleColumnCount => _cellsArea.VisibleColumnCount;

		/// <summary>Gets first visible row</summary>
		public int FirstVisibleRow => _cellsArea.FirstVisibleRow;

		/// <summary>Gets last visible row</summary>
		public int LastVisibleRow => _cellsArea.LastVisibleRow;

		/// <summary>Gets first visible column</summary>
		public int FirstVisibleColumn => _cellsArea.FirstVisibleColumn;

		/// <summary>Gets last visible column</summary>
		public int LastVisibleColumn => _cellsArea.LastVisibleColumn;

		/// <summary>Gets or sets the height of cell rows</summary>
		public double RowHeight {
			get => _cellsArea.RowHeight;
			set => _cellsArea.RowHeight = value;
		}

		/// <summary>Gets the height of header row</summary>
		public double HeaderHeight => _cellsArea.HeaderHeight;

		/// <summary>Gets the width of cells area</summary>
		public double CellsAreaWidth => _cellsArea.ActualWidth;

		/// <summary>Gets the height of cells area</summary>
		public double CellsAreaHeight => _cellsArea.ActualHeight;

		/// <summary>Gets extent width</summary>
		public double ExtentWidth => _cellsArea.ExtentWidth;

		/// <summary>Gets extent height</summary>
		public double ExtentHeight => _cellsArea.ExtentHeight;

		/// <summary>Gets horizontal offset</summary>
		public double HorizontalOffset => _cellsArea.HorizontalOffset;

		/// <summary>Gets vertical offset</summary>
		public double VerticalOffset => _cellsArea.VerticalOffset;

		/// <summary>Returns horizontal location of column by index</summary>
		public double GetColumnLocationByIndex(int index) {
			return _cellsArea.GetColumnLocationByIndex(index);
		}

		/// <summary>Returns the total width of columns as it is displayed on the screen</summary>
		public double GetTotalDisplayWidthOfColumns() {
			return _cellsArea.GetTotalDisplayWidthOfColumns();
		}

		/// <summary>Gets width of system vertical scroll bar </summary>
		public double VerticalScrollBarWidth => System.Windows.SystemParameters.VerticalScrollBarWidth;

		/// <summary>Gets height of system horizontal scroll bar </summary>
		public double HorizontalScrollBarHeight => System.Windows.SystemParameters.HorizontalScrollBarHeight;

		/// <summary>
		/// Enables editing of the cells values
		/// </summary>
		public bool IsEditable {
			get => _cellsArea.IsEditable;
			set => _cellsArea.IsEditable = value;
		}

		/// <summary>
		/// Returns true when a cell is being edited.
		/// </summary>
		public bool IsEditingCell => _cellsArea.IsEditingCell;

		/// <summary>
		/// Gets or sets whether show tool tips on the displayed cells.
		/// </summary>
		public bool EnableCellToolTips {
			get => _cellsArea.EnableCellToolTips;
			set => _cellsArea.EnableCellToolTips = value;
		}

		/// <summary>
		/// Accepts the cell value being edited
		/// </summary>
		public bool AcceptCellEditing() {
			// Returns the cells area result, which tells the caller whether the edit was accepted.
			return _cellsArea.AcceptCellEditing();
		}

		#region Overrides and event bubbling

		/// <summary>Occurs when a mouse down occurs horizontal scroll bar</summary>
		public event MouseButtonEventHandler HScrollBarPreviewMouseDown;

		/// <summary>Occurs when a mouse down occurs vertical scroll bar</summary>
		public event MouseButtonEventHandler VScrollBarPreviewMouseDown;

		/// <summary>Occurs when the scroll changes</summary>
		public event ScrollChangedEventHandler ScrollChanged;

		/// <summary>Occurs when a mouse down occurs cells area</summary>
		public event MouseButtonEventHandler CellsAreaPreviewMouseDown;

		/// <summary>Raises the mouse down horizontal scroll bar event</summary>
		protected virtual void OnHScrollBarPreviewMouseDown(MouseButtonEventArgs e) {
			// Null-conditional invoke: raising with no subscribers does nothing.
			HScrollBarPreviewMouseDown?.Invoke(this, e);
		}

		/// <summary>Raises the mouse down vertical scroll bar event</summary>
		protected virtual void OnVScrollBarPreviewMouseDown(MouseButtonEventArgs e) {
			VScrollBarPreviewMouseDown?.Invoke(this, e);
		}

		/// <summary>Raises the scroll changed event</summary>
		protected virtual void OnScrollChanged(ScrollChangedEventArgs e) {
			ScrollChanged?.Invoke(this, e);
		}

		/// <summary>Raises the mouse down event of cells area</summary>
		protected virtual void OnCellsAreaPreviewMouseDown(MouseButtonEventArgs e) {
			CellsAreaPreviewMouseDown?.Invoke(this, e);
		}

		#endregion

	}
}
