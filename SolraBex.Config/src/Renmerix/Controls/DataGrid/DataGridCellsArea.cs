using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Renmerix.Adorners;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Renmerix.Controls.DataGrid
{
    /// <summary>
    /// Offsets, extent and viewport are kept in device-independent pixels. A vertical offset is
    /// snapped to a multiple of RowHeight whenever it is set, so the first drawn row starts right
    /// under the header and row positions can be computed as row * RowHeight + HeaderHeight -
    /// VerticalOffset.
    /// </summary>
    internal class DataGridCellsArea : Canvas, IScrollInfo
    {
        /// <summary>
        /// Pixel distance the pointer must travel with the left button down, measured from
        /// _ptStartMove, before OnMouseMove starts a column or row drag. The same value is passed
        /// as both the horizontal and the vertical threshold.
        /// </summary>
        public const int DefaultMinimumColumnDragDistance = 2;
        public int MinimumColumnDragDistance { get; set; } = DefaultMinimumColumnDragDistance;

        /// <summary>
        /// Column collection shared with the owning DataGridControl. Replacing it through Columns
        /// recalculates the extent so the visible column indices stay within the new collection.
        /// </summary>
        private DataGridColumnCollection _columns;

        /// <summary>
        /// Scroll offset in content coordinates. It is changed only inside SetScrollOffset, which
        /// clamps it to the extent and snaps Y to whole rows.
        /// </summary>
        private Point _offset = new Point(0.0, 0.0);
        /// <summary>
        /// Content size. The width is the row header width plus every column's DisplayWidth; the
        /// height is RowCount * RowHeight + HeaderHeight, or 0 when there are no columns.
        /// </summary>
        private Size _extent = new Size(0.0, 0.0);
        /// <summary>
        /// Size handed to MeasureOverride. An infinite dimension makes OnRender skip drawing
        /// entirely.
        /// </summary>
        private Size _viewport = new Size(0.0, 0.0);

        /// <summary>
        /// Width of the row-number strip. It is 0 when ShowRowHeaders is false and is recomputed in
        /// CalculateExtent; every column location starts after it, so it shifts all column hit
        /// tests and drawing.
        /// </summary>
        private double _rowHeaderWidth;
        private int _rowCount;

        /// <summary>
        /// Resize drag state captured on mouse down: the column's display width and the pointer X
        /// at that moment. The new width is _resizeSaveWidth plus the horizontal distance moved
        /// since _resizeStartX.
        /// </summary>
        private double _resizeSaveWidth;
        private double _resizeStartX;
        /// <summary>
        /// Visible range produced by CalculateVisibleRange. With zero rows both row bounds clamp to
        /// -1, which OnRender uses to skip the cell and row-header passes.
        /// </summary>
        private int _visibleRowCount;
        private int _visibleColumnCount;
        private int _firstVisibleRow;
        private int _lastVisibleRow;
        private int _firstVisibleColumn;
        private int _lastVisibleColumn;
        /// <summary>
        /// Mouse-down position used as the drag threshold origin. It is set by an ordinary click,
        /// cleared on mouse up and on drop, and OnMouseMove starts a drag only while it has a
        /// value.
        /// </summary>
        private Point? _ptStartMove;

        /// <summary>
        /// ActiveRow -1 means the column header row is active (column mode) and ActiveColumn -1
        /// means the row header strip is active (row mode). Selected columns count as a selection
        /// only while ActiveRow is -1, and selected rows only while ActiveColumn is -1; both
        /// OnRender and the Has...Selected properties apply this rule.
        /// </summary>
        public int ActiveRow { get; set; } = -1;
        public int ActiveColumn { get; set; } = -1;
        public SortedSet<int> SelectedColumns { get; set; } = new SortedSet<int>();
        public SortedSet<int> SelectedRows { get; set; } = new SortedSet<int>();

        private readonly DataGridControl _dataGrid;

        /// <summary>
        /// The auto-scroll timer is started or stopped at the end of OnDragOver.
        /// _autoScrollDirection is -1, 0 or 1 and _isHorizontalAutoScroll picks the axis; a pointer
        /// within AutoScrollOffset pixels of a viewport edge during a drag sets the direction.
        /// </summary>
        private readonly DispatcherTimer _timerAutoScroll;
        private bool _isHorizontalAutoScroll;
        private int _autoScrollDirection = 0;
        private const int AutoScrollOffset = 30;

        /// <summary>
        /// _resizeColumn stays -1 unless a header edge drag is in progress and is what switches
        /// OnMouseMove into resize mode. _clickColumn holds the header pressed on mouse down and is
        /// reported on mouse up. The two selection-start fields are the anchors for Shift range
        /// selection.
        /// </summary>
        private int _resizeColumn = -1;
        private int _clickColumn = -1;
        private int _selectionStartColumn = -1;
        private int _selectionStartRow = -1;

        /// <summary>
        /// Text drawn centred near the top of the viewport when there are no columns to show.
        /// </summary>
        public string NoDataMessage { get; set; } = DataGridControl.DefaultNoDataMessage;

        /// <summary>
        /// Hover state of the column menu icon. _hoveredMenuColumn is the header column under the
        /// pointer and _isMenuHovered is true when the pointer is inside that header's rightmost
        /// icon zone. ColumnMenuMargin is the spacing used around the sort arrow and the menu
        /// image.
        /// </summary>
        private int _hoveredMenuColumn = -1;
        private bool _isMenuHovered;
        public const int ColumnMenuMargin = 4;

        /// <summary>
        /// Menu image resolved on first use, so headers that never show a hover menu never load the
        /// resource.
        /// </summary>
        public Lazy<ImageSource> ColumnMenuImage = new Lazy<ImageSource>(() => ResourceHelper.GetImageSource("ColumnMenu"));

        /// <summary>
        /// Path geometries parsed on first use. Each draw clones them before assigning a Transform,
        /// so the shared instance keeps no translation from an earlier cell.
        /// </summary>
        public Lazy<Geometry> CheckMarkGeometry = new Lazy<Geometry>(() => Geometry.Parse("M0,3 L2,5 L6,1 L6,2 L2,6 L0,4 Z"));
        public Lazy<Geometry> CheckBorderGeometry = new Lazy<Geometry>(() => Geometry.Parse("M0,0 L0,12 L12,12 L12,0 Z"));

        public bool AllowColumnSelection { get; set; }
        public bool AllowColumnDrag { get; set; }
        public bool AllowColumnDrop { get; set; }
        public bool AllowRowSelection { get; set; }
        public bool AllowRowDrag { get; set; }
        public bool AllowRowDrop { get; set; }
        public bool ShowRowHeaders { get; set; }
        public bool ShowActiveRectangle { get; set; }
        public bool ShowTopLeftGridLines { get; set; }
        public bool HasCheckBoxes { get; set; }

        public bool HasColumnHoverMenu { get; set; }                    

        /// <summary>
        /// Tooltip state. _toolTipRow and _toolTipColumn remember the last hit cell so ShowToolTip
        /// rebuilds the tooltip only when the pointer enters a different cell or header.
        /// </summary>
        public bool EnableCellToolTips { get; set; } = true;
        private readonly ToolTip _toolTip = new ToolTip { Placement = PlacementMode.Mouse };
        private int _toolTipRow = -1;
        private int _toolTipColumn = -1;

        private ContextMenu _columnContextMenu;
        /// <summary>
        /// The setter subscribes Closed on the assigned menu. The same menu is opened from a right
        /// click on an active header and from a left click on the hover menu icon.
        /// </summary>
        public ContextMenu ColumnContextMenu
        {
            get { return _columnContextMenu; }
            set 
            { 
                _columnContextMenu = value;
                _columnContextMenu.Closed += columnContextMenu_Closed; 
            }
        }
        /// <summary>
        /// While the menu was open the pointer may have moved or left the control, so the hover
        /// state is recomputed from the current mouse position and the header is redrawn with the
        /// icon highlight that matches where the pointer now is.
        /// </summary>
        private void columnContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (HasColumnHoverMenu)
            {
                Point currentPos = Mouse.GetPosition(this);
                _hoveredMenuColumn = GetColumnHeaderIndex(currentPos);
                _isMenuHovered = _hoveredMenuColumn > -1 && GetHoveredMenuColumnIndex(currentPos) == _hoveredMenuColumn;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Opened on right mouse up: CellContextMenu when a cell is active and RowContextMenu when
        /// only a row (ActiveColumn -1) is active.
        /// </summary>
        public ContextMenu CellContextMenu { get; set; }
        public ContextMenu RowContextMenu { get; set; }

        public string FontName { get; set; } = DefaultFontName;
        public const string DefaultFontName = "Segoe UI";

        /// <summary>
        /// The font size and padding backing fields go through setters that call
        /// CalculateTextProperties, which recomputes the line height, row height and truncation
        /// length.
        /// </summary>
        private int _fontSize = DefaultFontSize;
        public const int DefaultFontSize = 11;

        private int _rowPadding = DefaultRowPadding;
        public const int DefaultRowPadding = 2;

        /// <summary>
        /// Height of every row and of the header (HeaderHeight returns this), set to TextLineHeight
        /// + 2 * RowPadding.
        /// </summary>
        private double _rowHeight;

        /// <summary>
        /// Each colour has a matching frozen brush that its property setter rebuilds. OnRender
        /// reads only the brushes, so a colour change shows after the next redraw.
        /// </summary>
        private Color _backColor;
        private Color _cellBackColor;
        private Color _cellTextColor;
        private Color _headerTextColor;
        private Color _headerBackColor;
        private Color _gridLineColor;
        private Color _hoverBackColor;
        private Color _glyphColor;
        private Color _cornerIndicatorColor;
        private Color _activeHeaderBackColor;
        private Color _selectedHeaderBackColor;
        private Color _activeCellBackColor;
        private Color _selectedCellBackColor;
        private Color _selectedHeaderTextColor;
        private Color _selectedCellTextColor;

        private Brush _backBrush;
        private Brush _cellBackBrush;
        private Brush _cellTextBrush;
        private Brush _headerTextBrush;
        private Brush _headerBackBrush;
        private Brush _gridLineBrush;
        private Brush _hoverBackBrush;
        private Brush _glyphBrush;
        private Brush _cornerIndicatorBrush;
        private Brush _activeHeaderBackBrush;
        private Brush _selectedHeaderBackBrush;
        private Brush _activeCellBackBrush;
        private Brush _selectedCellBackBrush;
        private Brush _selectedHeaderTextBrush;
        private Brush _selectedCellTextBrush;

        /// <summary>
        /// _selectedCellPen and _typeface are built lazily by their properties; the grid-line and
        /// glyph pens are rebuilt by the GridLineColor and GlyphColor setters.
        /// </summary>
        private Pen _selectedCellPen;
        private Pen _gridLinePen;
        private Pen _glyphPen;
        private Typeface _typeface;

        /// <summary>
        /// _txtEdit is the overlay editor, a permanent Canvas child that is shown only while
        /// editing. The adorner fields are non-null while an insertion marker exists.
        /// </summary>
        private TextBoxEx _txtEdit;
        private VerticalInsertionAdorner _columnInsertionAdorner;
        private HorizontalInsertionAdorner _rowInsertionAdorner;

        /// <summary>
        /// Number of '.' characters that fit in 1000 pixels at the current font. FormatText scales
        /// it by the available width to cut long strings before layout; for example, a value of 250
        /// and a 120-pixel column give 120 * 250 / 1000 = 30 characters.
        /// </summary>
        public int TextTruncationLength { get; set; } = 1000;

        /// <summary>
        /// Called with (column, row). The tuple gives the text, its alignment, an optional custom
        /// background and an optional custom text brush; a null brush means the default one. The
        /// same callback feeds rendering, the editor's initial text, tooltips and FitColumn.
        /// </summary>
        public Func<int, int, Tuple<string, TextAlignment, Brush, Brush>> GetCellTextAlignmentColorCallback { get; set; }
        public Func<int, int, bool> GetFontBoldCallback { get; set; }
        public Func<int, Brush> GetColumnHeaderTextColorCallback { get; set; }

        /// <summary>
        /// ColumnResizingCallback receives the column and its current display width on every move
        /// of a resize drag. ColumnResizedCallback receives the stored Width when the drag ends and
        /// when FitColumn changes a width.
        /// </summary>
        public Action<int, int> ColumnResizingCallback { get; set; }
        public Action<int, int> ColumnResizedCallback { get; set; }
        /// <summary>
        /// SelectionChangingCallback(col, row) is asked in OnPreviewMouseDown before a click moves
        /// the active cell; returning false cancels the click.
        /// </summary>
        public Func<int, int, bool> SelectionChangingCallback { get; set; }
        public Action ActiveCellChangedCallback { get; set; }
        public Action SelectedColumnsChangedCallback { get; set; }
        public Action SelectedRowsChangedCallback { get; set; }
        public Action<int> ColumnClickCallback { get; set; }
        public Action<int> ColumnDoubleClickCallback { get; set; }
        public Action CellClickCallback { get; set; }
        public Action CellDoubleClickCallback { get; set; }
        /// <summary>
        /// GetColumnsDragObjectsCallback supplies extra drag payload for the selected column
        /// indices. A Tuple&lt;string, object&gt; item is stored under its string format and any
        /// other item under its own type.
        /// </summary>
        public Func<List<int>, IEnumerable> GetColumnsDragObjectsCallback { get; set; }
        /// <summary>
        /// Drop callbacks receive the dragged columns or row data and the index after which to
        /// insert them; -1 means before the first item.
        /// </summary>
        public Action<List<DataGridColumn>, int> ColumnsDropCallback { get; set; }
        public Action<DataGridRowDragData, int> RowsDropCallback { get; set; }
        public Action ColumnsDragStartingCallback { get; set; }
        public Action ColumnsDragCompletedCallback { get; set; }
        /// <summary>
        /// IsRowCheckedCallback is read while drawing the check box in column 0.
        /// RowCheckedChangedCallback is called when a click lands inside that box and is expected
        /// to change the state that IsRowCheckedCallback reports.
        /// </summary>
        public Func<int, bool> IsRowCheckedCallback { get; set; }
        public Action<int> RowCheckedChangedCallback { get; set; }
        /// <summary>
        /// RenderCellBackgroundCallback draws after the cell's background fill and before the
        /// corner indicator and text; it receives the cell rectangle in viewport coordinates.
        /// </summary>
        public Action<DrawingContext, int, int, Rect> RenderCellBackgroundCallback { get; set; }
        public Func<int, int, bool> CellHasCornerIndicatorCallback { get; set; }
        public Action BeforeRenderCallback { get; set; }
        public Action AfterRenderCallback { get; set; }

        /// <summary>
        /// The order matters: _columns must exist before CalculateTextProperties, because setting
        /// RowHeight recalculates the extent from the columns, and InitializeCellEditing must come
        /// last, because the editor's height is taken from the RowHeight computed just before it.
        /// </summary>
        public DataGridCellsArea(DataGridControl dataGrid)
        {
            _dataGrid = dataGrid;
            _columns = new DataGridColumnCollection(_dataGrid);
            InitializeAppearance();
            CalculateTextProperties();
            this.Focusable = true;
            this.FocusVisualStyle = null;
            // Pixel snapping and Display text formatting keep the 1-pixel grid lines, drawn at
            // half-pixel coordinates, and small text sharp.
            this.SnapsToDevicePixels = true;
            this.UseLayoutRounding = true;
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.Auto);
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextHintingMode(this, TextHintingMode.Fixed);
            this.Loaded += control_Loaded;
            // The timer is created stopped; OnDragOver starts it only while the pointer is near an
            // edge.
            _timerAutoScroll = ControlFactories.CreateDispatcherTimer(100, false, timerAutoScroll_Tick);
            InitializeCellEditing();
        }
        private void control_Loaded(object sender, RoutedEventArgs e)
        {
            // ScrollChanged is subscribed on Loaded because ScrollOwner is assigned by the
            // ScrollViewer only after construction. Any scroll, including one caused by the
            // scrollbars, then redraws the custom-drawn content. Loaded can run again, so the
            // handler is removed first and stays attached only once.
            this.ScrollOwner.ScrollChanged -= scrollOwner_ScrollChanged;
            this.ScrollOwner.ScrollChanged += scrollOwner_ScrollChanged;
        }
        private void scrollOwner_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this.InvalidateVisual();
        }
        /// <summary>
        /// Each tick moves one step toward _autoScrollDirection: HorizontalLineScrollAmount pixels
        /// across or one row down or up. Past either end SetScrollOffset clamps the request back,
        /// so the timer can keep running harmlessly at the edge.
        /// </summary>
        private void timerAutoScroll_Tick(object sender, EventArgs e)
        {
            if (_autoScrollDirection == 0) return;

            if (_isHorizontalAutoScroll)
                this.SetHorizontalOffset(this.HorizontalOffset + _autoScrollDirection * HorizontalLineScrollAmount);
            else
                this.SetVerticalOffset(this.VerticalOffset + _autoScrollDirection * this.RowHeight);
        }
        /// <summary>
        /// Full refresh after data or column changes. InvalidateScrollInfo makes the ScrollViewer
        /// re-read the extent and offsets for its scrollbars.
        /// </summary>
        public void Update()
        {
            this.InvalidateArrange();
            this.InvalidateMeasure();
            this.ScrollOwner.InvalidateScrollInfo();
            // Update extent and visible range here, because it might be necessary before redrawing, recalculating scrollbars, etc.
            CalculateExtentAndVisibleRange();
            this.InvalidateVisual();
        }
        /// <summary>
        /// Resets to an empty state: rows, optionally columns, the active cell, both selections,
        /// the offsets, a cell edit in progress and any pending resize. Passing update false lets a
        /// caller batch further changes before a single Update.
        /// </summary>
        public void Clear(bool clearColumns = true, bool update = true)
        {
            RowCount = 0;
            if (clearColumns) _columns.Clear();
            ActiveColumn = -1;
            ActiveRow = -1;
            SelectedColumns.Clear();
            SelectedRows.Clear();
            SetHorizontalOffset(0.0);
            SetVerticalOffset(0.0);
            if (IsEditingCell) CancelCellEditing();
            _resizeColumn = -1;
            if (update) Update();
        }
        /// <summary>
        /// Paint order: background, cell backgrounds and content column by column, the top and left
        /// edges, the column headers, then the row headers last so that they cover cells scrolled
        /// under the left strip. All positions are content positions minus the current offsets.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            if (WpfUtil.IsDesignMode()) return;
            // A ScrollViewer that measures with infinite space gives an infinite viewport, which
            // cannot be filled, so nothing is drawn.
            if (double.IsInfinity(ViewportWidth) || double.IsInfinity(ViewportHeight)) return;

            BeforeRenderCallback?.Invoke();
            // Draw Background
            dc.DrawRectangle(_backBrush, null, new Rect(0, 0, ViewportWidth, ViewportHeight));

            // Without columns only the NoDataMessage is drawn, inset 10 pixels on each side.
            if (_columns.IsListNullOrEmpty())
            {
                FormattedText formattedText = WpfUtil.FormatText(NoDataMessage, this.Typeface, this.FontSize, false, isUnderlined: false, ViewportWidth - 20, ViewportHeight, alignment: TextAlignment.Center, _cellTextBrush);
                dc.DrawText(formattedText, new Point(10, 5));
                return;
            }

            // In column 0 with HasCheckBoxes, the 13-pixel box plus a 4-pixel gap shifts the cell
            // text to the right.
            const int CheckBoxWidth = 13;

            // Left edge, in viewport coordinates, of the first visible column; it can be negative
            // when that column is partly scrolled out. Example: no row header, 100-pixel columns
            // and a horizontal offset of 150 give first column 1 at x = 100 - 150 = -50.
            double xPos = GetColumnLocationByIndex(_firstVisibleColumn) - this.HorizontalOffset;
            double xPosHeader = xPos;

            if (_lastVisibleRow >= 0)
            {
                // Draw Cell Background
                double width = GetColumnLocationByIndex(_lastVisibleColumn) + _columns[_lastVisibleColumn].DisplayWidth - this.HorizontalOffset;
                // Spans the visible rows, starting at HeaderHeight. This lines up with the cells
                // because the vertical offset is snapped to whole rows, so the first visible row's
                // top is exactly HeaderHeight.
                double height = (_lastVisibleRow - _firstVisibleRow + 1) * this.RowHeight - 1;
                if (width > 0 && height > 0)
                    dc.DrawRectangle(_cellBackBrush, null, new Rect(0, this.HeaderHeight, width, height));

                // Draw Cell Content
                for (int col = _firstVisibleColumn; col <= _lastVisibleColumn; col++)
                {
                    // The outer loop walks columns and the inner loop rows, so xPos advances once
                    // per column while yPos is recomputed per row.
                    for (int row = _firstVisibleRow; row <= _lastVisibleRow; row++)
                    {
                        // Without a callback every cell gets empty text, left alignment and
                        // default brushes, so only backgrounds, grid lines and check boxes appear.
                        Tuple<string, TextAlignment, Brush, Brush> alignmentCustomBackgroundCustomTextColor;
                        if (GetCellTextAlignmentColorCallback != null)
                            alignmentCustomBackgroundCustomTextColor = GetCellTextAlignmentColorCallback(col, row);
                        else
                            alignmentCustomBackgroundCustomTextColor = new Tuple<string, TextAlignment, Brush, Brush>(String.Empty, TextAlignment.Left, null, null);

                        bool isFontBold = false;
                        if (GetFontBoldCallback != null)
                            isFontBold = GetFontBoldCallback(col, row);

                        // Viewport Y of the row's top. Example: RowHeight 20 and VerticalOffset 60
                        // put row 5 at 5 * 20 + 20 - 60 = 60.
                        double yPos = row * RowHeight + HeaderHeight - this.VerticalOffset;

                        // The rectangle is one pixel smaller than the cell so the grid lines drawn
                        // on its right and bottom edges stay visible.
                        Rect cellRect = GetCellRect(xPos, yPos, _columns[col].DisplayWidth, RowHeight);

                        bool hasCheckBox = ColumnHasCheckBox(col);
                        int xOffset = hasCheckBox ? CheckBoxWidth + 4 : 0;

                        bool isActiveCell = (col == ActiveColumn && row == ActiveRow);
                        // Whole-column selection paints its cells only in column mode (ActiveRow
                        // -1) and whole-row selection only in row mode (ActiveColumn -1); in cell
                        // mode only the active cell is highlighted.
                        bool isSelectedCell = (SelectedColumns.Contains(col) && ActiveRow == -1) || (SelectedRows.Contains(row) && ActiveColumn == -1);
                        if (!isActiveCell && !isSelectedCell)
                        {
                            // - Render Custom Backgound
                            // - Render Background
                            // - Render Corner Indicator
                            // - Render Foreground
                            if (alignmentCustomBackgroundCustomTextColor.Item3 != null)
                                dc.DrawRectangle(alignmentCustomBackgroundCustomTextColor.Item3, null, cellRect);
                            RenderCellBackgroundCallback?.Invoke(dc, col, row, cellRect);
                            // The corner indicator is placed at the cell's top-right corner by
                            // shifting it left by its own width from the cell's right edge.
                            if (CellHasCornerIndicatorCallback?.Invoke(col, row) == true)
                            {
                                Geometry cornerIndicator = DataGridColumn.CornerIndicatorGeometry.Value.Clone();
                                cornerIndicator.Transform = new TranslateTransform(xPos + _columns[col].DisplayWidth - cornerIndicator.Bounds.Width, yPos);
                                dc.DrawGeometry(_cornerIndicatorBrush, null, cornerIndicator);
                            }
                            Brush textBrush = alignmentCustomBackgroundCustomTextColor.Item4 ?? _cellTextBrush;
                            // Available text width is the column width minus 4 pixels of padding
                            // and the check box offset. FormatText returns null for empty text or
                            // a column too narrow for one character, and nothing is drawn then.
                            FormattedText formattedText = FormatText(alignmentCustomBackgroundCustomTextColor.Item1, isFontBold, _columns[col].DisplayWidth - 4 - xOffset, RowHeight - 1, alignmentCustomBackgroundCustomTextColor.Item2, textBrush);
                            if (formattedText != null)
                            {
                                // Centres the line vertically. Because RowHeight is TextLineHeight
                                // + 2 * RowPadding, this works out to RowPadding, for example 2
                                // pixels with the default padding.
                                double textBoxYOffset = (RowHeight - TextLineHeight) / 2;
                                dc.DrawText(formattedText, new Point(xPos + 1 + xOffset + 0.5, yPos + textBoxYOffset));
                            }
                        }
                        else
                        {
                            // Render order:
                            // - Render Active Cell Highlighting
                            // - Render Selected Cell Highlighting
                            // - Render Custom Backgound
                            // - Render Background
                            // - Render Corner Indicator
                            // - Render Foreground
                            Brush backGround = null;
                            // A Transparent active or selected colour, the default set in
                            // InitializeAppearance, means no highlight fill; the cell's custom
                            // background is kept, and the highlight shows only through the
                            // selected text brush and the optional dashed rectangle.
                            if (isActiveCell)
                                backGround = _activeCellBackColor != Colors.Transparent ? _activeCellBackBrush : alignmentCustomBackgroundCustomTextColor.Item3;
                            else if (isSelectedCell)
                                backGround = _selectedCellBackColor != Colors.Transparent ? _selectedCellBackBrush : alignmentCustomBackgroundCustomTextColor.Item3;
                            if (backGround != null)
                                dc.DrawRectangle(backGround, null, cellRect);
                            RenderCellBackgroundCallback?.Invoke(dc, col, row, cellRect);
                            if (CellHasCornerIndicatorCallback?.Invoke(col, row) == true)
                            {
                                Geometry cornerIndicator = DataGridColumn.CornerIndicatorGeometry.Value.Clone();
                                cornerIndicator.Transform = new TranslateTransform(xPos + _columns[col].DisplayWidth - cornerIndicator.Bounds.Width, yPos);
                                dc.DrawGeometry(_cornerIndicatorBrush, null, cornerIndicator);
                            }
                            Brush textBrush = alignmentCustomBackgroundCustomTextColor.Item4 ?? _selectedCellTextBrush;
                            FormattedText formattedText = FormatText(alignmentCustomBackgroundCustomTextColor.Item1, isFontBold, _columns[col].DisplayWidth - 4 - xOffset, RowHeight - 1, alignmentCustomBackgroundCustomTextColor.Item2, textBrush);
                            if (formattedText != null)
                            {
                                double textBoxYOffset = (RowHeight - TextLineHeight) / 2;
                                dc.DrawText(formattedText, new Point(xPos + 1 + xOffset + 0.5, yPos + textBoxYOffset));
                            }
                            // The dashed active-cell border is drawn after the text so that it
                            // sits on top.
                            if (ShowActiveRectangle && isActiveCell)
                                dc.DrawRectangle(null, SelectedCellPen, GetSelectedCellBorderRect(xPos, yPos, _columns[col].DisplayWidth, RowHeight));
                        }

                        // Render Check Box
                        if (hasCheckBox) RenderCheckBox(dc, xPos, yPos, row);
                        
                        // Draw Horizontal Line After Each Row 
                        yPos += RowHeight;
                        // Horizontal row lines are drawn only during the first visible column's
                        // pass, each spanning the full content width, so each line is drawn once
                        // rather than once per column.
                        if (col == _firstVisibleColumn)
                            dc.DrawLine(_gridLinePen, new Point(0, yPos - 0.5), new Point(this.ExtentWidth - this.HorizontalOffset, yPos - 0.5));
                    }

                    xPos += _columns[col].DisplayWidth;
                }
            }

            // Draw Lines After Columns 
            if (ShowTopLeftGridLines)
            {
                // The top and left edge lines sit on half-pixel coordinates so a 1-pixel pen
                // covers exactly one device pixel.
                dc.DrawLine(_gridLinePen, new Point(0.5, 0), new Point(0.5, this.ExtentHeight - this.VerticalOffset - 1));
                dc.DrawLine(_gridLinePen, new Point(0, 0.5), new Point(this.ExtentWidth - this.HorizontalOffset, 0.5));
            }

            // Draw Headers
            xPos = xPosHeader;
            for (int col = _firstVisibleColumn; col <= _lastVisibleColumn; col++)
            {
                // A header is drawn as active only when column selection is allowed and the grid
                // is in column mode on that column; selected headers likewise require column mode.
                bool isActiveCell = AllowColumnSelection && ActiveColumn == col && ActiveRow == -1;
                bool isSelectedCell = SelectedColumns.Contains(col) && ActiveRow == -1;

                Brush backgroundBrush;
                if (isActiveCell)
                    backgroundBrush = _activeHeaderBackBrush;
                else if (isSelectedCell)
                    backgroundBrush = _selectedHeaderBackBrush;
                else
                    backgroundBrush = _headerBackBrush;

                // With the top grid line shown the header fill starts at y = 1 so it does not
                // cover that line.
                Rect cellRect = new Rect(xPos, ShowTopLeftGridLines ? 1 : 0, _columns[col].DisplayWidth, this.HeaderHeight - 1);
                dc.DrawRectangle(backgroundBrush, null, cellRect);

                // A header colour callback overrides the selected and active text colours as well.
                Brush textBrush = null;
                if (GetColumnHeaderTextColorCallback != null)
                    textBrush = GetColumnHeaderTextColorCallback(col);
                else if (isActiveCell || isSelectedCell)
                    textBrush = _selectedHeaderTextBrush;
                else
                    textBrush = _headerTextBrush;

                // With a hover menu the sort arrow moves to the left edge, because the menu icon
                // takes the right edge. arrowXOffset reserves the arrow width plus two margins
                // from the text; an 8-pixel arrow with the 4-pixel margin reserves 16 pixels.
                double arrowXOffset = 0;
                if (_columns[col].SortIndicatorType != DataGridSortIndicatorType.None)
                {
                    Geometry arrow = _columns[col].SortIndicatorType == DataGridSortIndicatorType.Ascending ? DataGridColumn.ArrowUpGeometry.Value.Clone() : DataGridColumn.ArrowDownGeometry.Value.Clone();
                    double arrowXLocation = HasColumnHoverMenu ? xPos + ColumnMenuMargin : xPos + _columns[col].DisplayWidth - (arrow.Bounds.Width + ColumnMenuMargin);
                    double arrowYLocation = (this.HeaderHeight - arrow.Bounds.Height) / 2.0;
                    arrow.Transform = new TranslateTransform(arrowXLocation, arrowYLocation);
                    Brush arrowBrush = _columns[col].SortIndicatorBrush ?? _glyphBrush;
                    dc.DrawGeometry(arrowBrush, null, arrow);
                    arrowXOffset = arrow.Bounds.Width + ColumnMenuMargin * 2;
                }

                // A highlighted column gets a line along its top edge in its own pen;
                // highlightYOffset pushes the hover backdrop and the active rectangle 2 pixels
                // down to clear it.
                double highlightYOffset = 0;
                if (_columns[col].HighlightType != DataGridHighlightType.None)
                {
                    dc.DrawLine(_columns[col].HighlightPen, new Point(xPos, 1), new Point(xPos + _columns[col].DisplayWidth, 1));
                    highlightYOffset = 2;
                }

                if (_columns[col].HasCornerIndicator)
                {
                    Geometry cornerIndicator = DataGridColumn.CornerIndicatorGeometry.Value.Clone();
                    cornerIndicator.Transform = new TranslateTransform(xPos + _columns[col].DisplayWidth - cornerIndicator.Bounds.Width, 0);
                    dc.DrawGeometry(_cornerIndicatorBrush, null, cornerIndicator);
                }

                double hoverImageXOffset = 0;
                // Only the header under the pointer shows the menu image. hoverImageXOffset is the
                // image width truncated to whole pixels plus two margins and is subtracted from
                // the header text width; the backdrop is filled only while the pointer is over the
                // icon zone itself.
                if (HasColumnHoverMenu && _hoveredMenuColumn == col)
                {
                    ImageSource hoverImage = ColumnMenuImage.Value;
                    hoverImageXOffset = (int)hoverImage.Width + ColumnMenuMargin * 2;
                    if (_isMenuHovered)
                    {
                        double hoverYOffset = ShowTopLeftGridLines ? 1 : 0;
                        hoverYOffset += highlightYOffset;
                        Rect hoverCellRect = new Rect(xPos + _columns[col].DisplayWidth - hoverImageXOffset, hoverYOffset, hoverImageXOffset, HeaderHeight - highlightYOffset - 1);
                        dc.DrawRectangle(_hoverBackBrush, null, hoverCellRect);
                    }
                    double hoverImageYOffset = Math.Ceiling((HeaderHeight - hoverImage.Height) / 2.0);
                    double hoverImageXLocation = xPos + _columns[col].DisplayWidth - (hoverImage.Width + ColumnMenuMargin);
                    dc.DrawImage(hoverImage, new Rect(hoverImageXLocation, hoverImageYOffset, hoverImage.Width, hoverImage.Height));
                }

                // Header text is bold and its width loses the menu image zone, the sort arrow zone
                // and 4 pixels of padding.
                FormattedText formattedText = FormatText(_columns[col].Name, true, _columns[col].DisplayWidth - hoverImageXOffset - arrowXOffset - 4, HeaderHeight - 1, TextAlignment.Left, textBrush);
                if (formattedText != null)
                {
                    // With a hover menu and a sort arrow the text starts right after the left-side
                    // arrow; otherwise it starts at the same 1.5-pixel inset as cell text.
                    double xTextOffset = HasColumnHoverMenu && _columns[col].SortIndicatorType != DataGridSortIndicatorType.None ? xPos + arrowXOffset : xPos + 1 + 0.5;
                    double textYOffset = (HeaderHeight - TextLineHeight) / 2;
                    dc.DrawText(formattedText, new Point(xTextOffset, textYOffset));

                    if (ShowActiveRectangle && col == ActiveColumn && ActiveRow == -1)
                        dc.DrawRectangle(null, SelectedCellPen, GetSelectedCellBorderRect(xPos, highlightYOffset, _columns[col].DisplayWidth, HeaderHeight - highlightYOffset));
                }

                xPos += _columns[col].DisplayWidth;

                // Draw Vertical Line After Each Column 
                dc.DrawLine(_gridLinePen, new Point(xPos - 0.5, 0), new Point(xPos - 0.5, this.ExtentHeight - this.VerticalOffset - 1));
            }

            // Draw Line After Header Row 
            dc.DrawLine(_gridLinePen, new Point(0, HeaderHeight - 0.5), new Point(this.ExtentWidth - this.HorizontalOffset, HeaderHeight - 0.5));

            // Draw Row Headers 
            if (ShowRowHeaders)
            {
                // The row header corner above the numbers is filled with the normal header colour
                // and is offset by 1 when the top and left grid lines are shown.
                double offset = ShowTopLeftGridLines ? 1 : 0;
                Rect cellRect = new Rect(offset, offset, _rowHeaderWidth, this.HeaderHeight - 1);
                dc.DrawRectangle(_headerBackBrush, null, cellRect);

                if (_lastVisibleRow >= 0)
                {
                    for (int row = _firstVisibleRow; row <= _lastVisibleRow; row++)
                    {
                        // Row headers use the same mode rule as the column headers: active needs
                        // AllowRowSelection and row mode, and selected needs row mode.
                        bool isActiveCell = AllowRowSelection && ActiveRow == row && ActiveColumn == -1;
                        bool isSelectedCell = SelectedRows.Contains(row) && ActiveColumn == -1;

                        Brush backgroundBrush;
                        if (isActiveCell)
                            backgroundBrush = _activeHeaderBackBrush;
                        else if (isSelectedCell)
                            backgroundBrush = _selectedHeaderBackBrush;
                        else
                            backgroundBrush = _headerBackBrush;

                        double yPos = row * RowHeight + HeaderHeight - this.VerticalOffset;
                        Rect rowRect = new Rect(offset, yPos, _rowHeaderWidth, RowHeight - 1);

                        dc.DrawRectangle(backgroundBrush, null, rowRect);

                        // Row numbers are shown 1-based and centred in the strip.
                        FormattedText formattedText = WpfUtil.FormatText((row + 1).ToString(), this.Typeface, FontSize, false, false, _rowHeaderWidth, RowHeight - 1, TextAlignment.Center, _headerTextBrush);

                        double textBoxYOffset = (RowHeight - TextLineHeight) / 2;
                        dc.DrawText(formattedText, new Point(0, yPos + textBoxYOffset));
                    }

                    dc.DrawLine(_gridLinePen, new Point(_rowHeaderWidth - 0.5, 0), new Point(_rowHeaderWidth - 0.5, this.ExtentHeight - this.VerticalOffset - 1));
                }
            }
        }
        /// <summary>
        /// The box is drawn at x + 3.5 and centred vertically: Math.Floor((RowHeight - box height)
        /// / 2), moved up half a pixel for crisp edges. The check mark is placed 3 pixels right of
        /// and 3 pixels below the box origin; a missing IsRowCheckedCallback draws the box
        /// unchecked.
        /// </summary>
        private void RenderCheckBox(DrawingContext dc, double x, double y, int row)
        {
            const double CheckBoxXOffset = 3.5;
            Geometry geomCheckBoxBorder = CheckBorderGeometry.Value.Clone();
            double checkBoxRectHeight = Math.Floor((RowHeight - geomCheckBoxBorder.GetRenderBounds(null).Height) / 2);
            geomCheckBoxBorder.Transform = new TranslateTransform(x + CheckBoxXOffset, y + checkBoxRectHeight - 0.5);
            dc.DrawGeometry(null, _glyphPen, geomCheckBoxBorder);
            bool isChecked = IsRowCheckedCallback?.Invoke(row) == true;
            if (isChecked)
            {
                Geometry geomCheckMark = CheckMarkGeometry.Value.Clone();
                checkBoxRectHeight += 3;
                geomCheckMark.Transform = new TranslateTransform(x + CheckBoxXOffset + 3.0, y + checkBoxRectHeight - 0.5);
                dc.DrawGeometry(_glyphBrush, _glyphPen, geomCheckMark);
            }
        }
        /// <summary>
        /// Cuts text to the character budget for the width before layout, so very long values are
        /// not formatted in full. The cast applies to w before the multiplication; for example, w =
        /// 120.7 with TextTruncationLength 300 gives 120 * 300 / 1000 = 36 characters. A budget of
        /// 0 or less returns null.
        /// </summary>
        private FormattedText FormatText(string text, bool isFontBold, double w, double h, TextAlignment alignment, Brush textBrush)
        {
            if (string.IsNullOrEmpty(text)) return null;
            int truncateAt = (int)w * TextTruncationLength / 1000;
            if (truncateAt <= 0)
            {
                return null;
            }
            if (text.Length > truncateAt)
            {
                text = text.Substring(0, truncateAt);
            }
            return WpfUtil.FormatText(text.AbbreviateMultilineTextWithEllipsis(), Typeface, FontSize, isFontBold, isUnderlined: false, w, h, alignment, textBrush);
        }
        /// <summary>
        /// Shrinks the cell by one pixel in each direction to leave the right and bottom grid lines
        /// uncovered.
        /// </summary>
        private Rect GetCellRect(double x, double y, double w, double h)
        {
            return new Rect(x, y, w - 1, h - 1);
        }
        /// <summary>
        /// Insets the rectangle by half a pixel so the 1-pixel dashed pen falls entirely inside the
        /// cell.
        /// </summary>
        private Rect GetSelectedCellBorderRect(double x, double y, double w, double h)
        {
            Rect rc = this.GetCellRect(x, y, w, h);
            rc.Inflate(-0.5,-0.5);
            return rc;
        }
        public DataGridColumnCollection Columns
        {
            get { return _columns; }
            set 
            { 
                _columns = value; 
                CalculateExtentAndVisibleRange();
            }
        }

        /// <summary>
        /// Every row count change recalculates the extent, the row header width (digit count) and
        /// the visible range; callers still need Update or a layout pass to get a redraw.
        /// </summary>
        public int RowCount 
        {
            get { return _rowCount; }
            set 
            {
                _rowCount = value;
                CalculateExtentAndVisibleRange();
            }
        }
        /// <summary>
        /// Only an axis whose requested value differs from the stored one is clamped and stored.
        /// Example: extent width 1000 and viewport 400 turn a request of 700 into 600. Vertical
        /// values are then rounded up to a whole row: with RowHeight 20 a request of 45 becomes 60.
        /// The redraw follows through InvalidateArrange, ArrangeOverride's InvalidateScrollInfo and
        /// the ScrollChanged handler.
        /// </summary>
        public void SetScrollOffset(double offsetX, double offsetY)
        {
            bool invalidate = false;
            if (_offset.X != offsetX)
            {
                invalidate = true;
                if (offsetX < 0.0 || _viewport.Width >= _extent.Width)
                {
                    offsetX = 0.0;
                }
                else if (offsetX + _viewport.Width >= _extent.Width)
                {
                    offsetX = _extent.Width - _viewport.Width;
                }

                _offset.X = offsetX;
            }

            if (_offset.Y != offsetY)
            {
                invalidate = true;
                if (offsetY < 0.0 || _viewport.Height >= _extent.Height)
                {
                    offsetY = 0.0;
                }
                else if (offsetY + _viewport.Height >= _extent.Height)
                {
                    offsetY = _extent.Height - _viewport.Height;
                }

                _offset.Y = RowHeight * Math.Ceiling(offsetY / RowHeight);
            }

            if (invalidate)
            {
                InvalidateArrange();
                CalculateExtentAndVisibleRange();
            }
        }
        /// <summary>
        /// The extent goes first because it refreshes _rowHeaderWidth, which the column lookups in
        /// CalculateVisibleRange depend on.
        /// </summary>
        private void CalculateExtentAndVisibleRange()
        {
            this.CalculateExtent();
            CalculateVisibleRange();
        }
        private void CalculateExtent()
        {
            _rowHeaderWidth = this.ShowRowHeaders ? GetRowHeaderWidth() : 0;
            // Example: 50 rows at RowHeight 20 give 50 * 20 + 20 = 1020 pixels. With no columns
            // the height is 0, so no vertical scrolling is offered.
            double totalRowHeight = _columns.Count > 0 ? RowCount * this.RowHeight + this.HeaderHeight : 0;
            _extent = new Size(GetTotalDisplayWidthOfColumns(), totalRowHeight);
        }
        /// <summary>
        /// Example: viewport height 230, RowHeight and header 20, offset 100: 10 full rows fit, the
        /// first visible row is 5 and the last is 15, one extra so a partly shown bottom row is
        /// drawn. Row bounds are clamped to RowCount - 1; the column bounds fall back to the first
        /// or last column when the edges are outside every column.
        /// </summary>
        private void CalculateVisibleRange()
        {
            _visibleRowCount = (int)Math.Floor((this.ViewportHeight - this.HeaderHeight) / this.RowHeight);
            _firstVisibleRow = (int)Math.Floor(VerticalOffset / this.RowHeight);
            _lastVisibleRow = _firstVisibleRow + _visibleRowCount;
            if (_firstVisibleRow > this.RowCount - 1) _firstVisibleRow = this.RowCount - 1;
            if (_lastVisibleRow > this.RowCount - 1) _lastVisibleRow = this.RowCount - 1;

            _firstVisibleColumn = GetColumnIndexByLocation(HorizontalOffset, true);
            _lastVisibleColumn = GetColumnIndexByLocation(HorizontalOffset + ViewportWidth, true);
            _visibleColumnCount = _lastVisibleColumn - _firstVisibleColumn + 1;
        }
        /// <summary>
        /// The left test adds _rowHeaderWidth because the row header strip covers the left of the
        /// viewport. The right test runs afterwards, so a cell wider than the viewport ends up
        /// right-aligned. Returns true when a new offset was requested; callers redraw explicitly
        /// only when it returns false.
        /// </summary>
        public bool EnsureVisible(int column, int row)
        {
            bool result = false;
            if (column != -1)
            {
                double cellX = GetColumnLocationByIndex(column);
                double cellWidth = _columns[column].DisplayWidth;

                // Check if cell starts at the left of the viewport
                if (cellX < HorizontalOffset + _rowHeaderWidth)
                {
                    this.SetHorizontalOffset(cellX - _rowHeaderWidth);
                    result = true;
                }

                // Check if cell ends at the right of the viewport
                if (cellX + cellWidth > HorizontalOffset + ViewportWidth)
                {
                    this.SetHorizontalOffset(cellX + cellWidth - ViewportWidth);
                    result = true;
                }
            }

            if (row != -1)
            {
                // cellY is the row's top in content coordinates. The lower test adds HeaderHeight,
                // which equals RowHeight, to get the row's bottom. Example: RowHeight 20, viewport
                // height 200 and row 12 give cellY 260, and 280 > 200 scrolls to 80, putting the
                // row's bottom exactly at the viewport's bottom.
                double cellY = row * RowHeight + HeaderHeight;
                // Check if cell starts below the visible viewport
                if (cellY < VerticalOffset + HeaderHeight)
                {
                    this.SetVerticalOffset(cellY - HeaderHeight);
                    result = true;
                }

                // Check if cell ends above the visible viewport
                if (cellY + HeaderHeight > VerticalOffset + ViewportHeight)
                {
                    this.SetVerticalOffset(cellY + HeaderHeight - ViewportHeight);
                    result = true;
                }
            }

            return result;
        }
        /// <summary>
        /// True only in cell mode with real rows and columns; column mode and row mode both return
        /// false.
        /// </summary>
        public bool HasActiveCell
        {
            get { return RowCount > 0 && !Columns.IsListNullOrEmpty() && ActiveRow > -1 && ActiveColumn > -1; }
        }
        /// <summary>
        /// Returns an empty string when no column is active or the index lies outside the
        /// collection.
        /// </summary>
        public string GetActiveColumnName()
        {
            if (!_columns.IsListNullOrEmpty() && ActiveColumn.IsBetween(0, _columns.Count - 1))
                return _columns[ActiveColumn].Name;
            return string.Empty;
        }

        public int FontSize { get { return _fontSize; } set { _fontSize = value; CalculateTextProperties(); } }
        public int RowPadding { get { return _rowPadding; } set { _rowPadding = value; CalculateTextProperties(); } }
        public double RowHeight
        {
            get { return _rowHeight; }
            set
            {
                _rowHeight = value;
                CalculateExtentAndVisibleRange();
            }
        }
        public double TextLineHeight { get; set; }
        
        /// <summary>
        /// The truncation length is measured with a throwaway black brush, since only the text
        /// width matters. Example: size 11 with a font whose LineSpacing is 1.33 gives a line
        /// height of Math.Ceiling(14.63) = 15, and padding 2 gives RowHeight 19.
        /// </summary>
        private void CalculateTextProperties()
        {
            this.TextTruncationLength = CalculateTextTruncationLength(FontName, FontSize, new SolidColorBrush(Colors.Black));
            this.TextLineHeight = CalculateTextLineHeight(FontName, FontSize);
            this.RowHeight = TextLineHeight + RowPadding * 2;
        }
        public int VisibleRowCount { get { return _visibleRowCount; } }
        public int VisibleColumnCount { get { return _visibleColumnCount; } }
        public int FirstVisibleRow { get { return _firstVisibleRow; } }
        public int LastVisibleRow { get { return _lastVisibleRow; } }
        public int FirstVisibleColumn { get { return _firstVisibleColumn; } }
        public int LastVisibleColumn { get { return _lastVisibleColumn; } }
        /// <summary>
        /// The extent is recomputed against the new viewport before the offsets are clamped, and
        /// the visible range is recomputed after the clamping so it reflects the final offsets. The
        /// base Canvas measure still measures the editor child.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            _viewport = availableSize;

            this.CalculateExtent();
            // If we require more space than is available then adjust our horizontal and vertical offsets so that the 
            // last record is visible to the user (so the user knows they can't scroll any more).
            double viewportWidth = this.ViewportWidth;
            if (viewportWidth >= _extent.Width)
                this.SetHorizontalOffset(0.0);
            else if (_offset.X + viewportWidth >= _extent.Width)
                this.SetHorizontalOffset(_extent.Width - viewportWidth);

            double viewportHeight = this.ViewportHeight;
            if (viewportHeight >= _extent.Height)
                this.SetVerticalOffset(0.0);
            else if (_offset.Y + viewportHeight >= _extent.Height)
                this.SetVerticalOffset(_extent.Height - viewportHeight);

            CalculateVisibleRange();

            return base.MeasureOverride(availableSize);
        }
        /// <summary>
        /// Every arrange, including those triggered by SetScrollOffset, refreshes the visible range
        /// and makes the ScrollViewer re-read extent and offsets, which in turn raises
        /// ScrollChanged and the redraw.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            CalculateExtentAndVisibleRange();
            this.ScrollOwner.InvalidateScrollInfo();
            return base.ArrangeOverride(finalSize);
        }
        /// <summary>
        /// Both single-axis setters go through SetScrollOffset so the clamping and row snapping
        /// apply to ScrollViewer requests as well.
        /// </summary>
        public void SetHorizontalOffset(double offsetX)
        {
            SetScrollOffset(offsetX, _offset.Y);
        }
        public void SetVerticalOffset(double offsetY)
        {
            SetScrollOffset(_offset.X, offsetY);
        }
        /// <summary>
        /// Returns the rectangle unchanged and scrolls nothing; keeping cells in view is handled by
        /// EnsureVisible instead.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return rectangle;
        }

        /// <summary>
        /// Set by the ScrollViewer from its scrollbar visibility; the line, wheel and page methods
        /// do nothing while the matching flag is false.
        /// </summary>
        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public double ExtentWidth { get { return _extent.Width; } }
        public double ExtentHeight { get { return _extent.Height; } }
        public double ViewportWidth { get { return _viewport.Width; } }
        public double ViewportHeight { get { return _viewport.Height; } }
        public double HorizontalOffset { get { return _offset.X; } }
        public double VerticalOffset { get { return _offset.Y; } }
        public ScrollViewer ScrollOwner { get; set; }
        /// <summary>
        /// Line steps are one row vertically and HorizontalLineScrollAmount (10 pixels)
        /// horizontally.
        /// </summary>
        public void LineDown()
        {
            if (this.CanVerticallyScroll) this.SetVerticalOffset(this.VerticalOffset + this.RowHeight);
        }
        public void LineLeft()
        {
            if (CanHorizontallyScroll) SetHorizontalOffset(HorizontalOffset - HorizontalLineScrollAmount);
        }
        public void LineRight()
        {
            if (CanHorizontallyScroll) SetHorizontalOffset(HorizontalOffset + HorizontalLineScrollAmount);
        }
        public void LineUp()
        {
            if (this.CanVerticallyScroll) this.SetVerticalOffset(this.VerticalOffset - this.RowHeight);
        }
        /// <summary>
        /// The wheel moves six rows vertically; horizontal wheel steps reuse AutoScrollOffset, 30
        /// pixels.
        /// </summary>
        private const int MouseWheelScrollRowCount = 6;
        private const int HorizontalLineScrollAmount = 10;
        public void MouseWheelDown()
        {
            if (this.CanVerticallyScroll) this.SetVerticalOffset(VerticalOffset + RowHeight * MouseWheelScrollRowCount);
        }
        public void MouseWheelLeft()
        {
            if (CanHorizontallyScroll) this.SetHorizontalOffset(this.HorizontalOffset - AutoScrollOffset);
        }
        public void MouseWheelRight()
        {
            if (CanHorizontallyScroll) this.SetHorizontalOffset(HorizontalOffset + AutoScrollOffset);
        }
        public void MouseWheelUp()
        {
            if (this.CanVerticallyScroll) this.SetVerticalOffset(VerticalOffset - RowHeight * MouseWheelScrollRowCount);
        }
        /// <summary>
        /// Page steps move by the viewport size, and the vertical result is rounded up to a whole
        /// row. Example: viewport 230 and RowHeight 20 move from 0 to 230, stored as 240, twelve
        /// rows.
        /// </summary>
        public void PageDown()
        {
            if (this.CanVerticallyScroll) this.SetVerticalOffset(VerticalOffset + ViewportHeight);
        }
        public void PageLeft()
        {
            if (this.CanHorizontallyScroll) this.SetHorizontalOffset(HorizontalOffset - ViewportWidth);
        }
        public void PageRight()
        {
            if (CanHorizontallyScroll) SetHorizontalOffset(HorizontalOffset + ViewportWidth);
        }
        public void PageUp()
        {
            if (this.CanVerticallyScroll) this.SetVerticalOffset(this.VerticalOffset - this.ViewportHeight);
        }
        /// <summary>
        /// Asks SelectionChangingCallback before a click can move the active cell. A left press on
        /// a header resize edge skips the check because it starts a resize instead. Clicking the
        /// already active cell while focus is inside the grid is not reported. A veto marks the
        /// event handled, which keeps the bubbling MouseDown from reaching OnMouseDown.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (!e.ChangedButton.IsOneOf(MouseButton.Left, MouseButton.Right)) return;
            if (!_columns.IsListNullOrEmpty() && SelectionChangingCallback != null)
            {
                Point pt = e.GetPosition(this);
                int columnHeaderIndex = GetColumnHeaderEdgeIndex(pt);
                if (columnHeaderIndex <= -1 || e.ChangedButton != MouseButton.Left)
                {
                    int row, col;
                    GetRowAndColumnByLocation(pt.X, pt.Y, out row, out col);
                    if ((ActiveRow != row || ActiveColumn != col || !IsKeyboardFocusWithin) && !SelectionChangingCallback(col, row))
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
                base.OnPreviewMouseDown(e);
        }
        /// <summary>
        /// Takes focus first so that the keyboard handlers and text input work right after a click.
        /// The first click of a double click has already run the single-click path below, so the
        /// double-click branch sees the cell that click selected.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (!e.ChangedButton.IsOneOf(MouseButton.Left, MouseButton.Right)) return;
            this.Focus();

            Point pt = e.GetPosition(this);
            int columnHeaderIndex = GetColumnHeaderEdgeIndex(pt);
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                // A double click on a header edge fits the column whose right edge was hit to its
                // content.
                if (columnHeaderIndex > -1)
                {
                    FitColumn(columnHeaderIndex);
                    this.Update();
                }
                else
                {
                    if (IsEditable) StartCellEditing();   // double click also starts editing the cell
                    // In column mode a double click on a header reports ColumnDoubleClickCallback,
                    // except over the menu icon; otherwise CellDoubleClickCallback runs, even
                    // after editing has started.
                    if (this.ActiveRow == -1 && ActiveColumn != -1 && ColumnDoubleClickCallback != null && !_isMenuHovered)
                        ColumnDoubleClickCallback(this.ActiveColumn);
                    else if (CellDoubleClickCallback != null)
                        CellDoubleClickCallback();
                }
            }
            else
            {
                // Accept changes by clicking outside the editbox; a rejected text keeps the
                // editor on its cell
                if (!AcceptCellEditing()) return;
                // The mouse is captured so the resize keeps tracking and the mouse up arrives even
                // when the pointer leaves the control.
                if (columnHeaderIndex > -1 && e.ChangedButton == MouseButton.Left)
                {
                    _resizeColumn = columnHeaderIndex;
                    _resizeStartX = pt.X;
                    _resizeSaveWidth = _columns[_resizeColumn].DisplayWidth;
                    this.CaptureMouse();
                }
                else
                {
                    // The header index is recorded only when a click callback exists; it is
                    // reported on mouse up unless that release ends a resize or opens the column
                    // menu. Outside the header row it is -1.
                    if (ColumnClickCallback != null) _clickColumn = GetColumnHeaderIndex(pt);

                    int row, col;
                    GetRowAndColumnByLocation(pt.X, pt.Y, out row, out col);
                    // Compared before ActiveRow and ActiveColumn are overwritten further down.
                    bool isActiveCellChanged = ActiveRow != row || ActiveColumn != col;

                    bool isSelectedColumnsChanged = false;
                    bool isSelectedRowsChanged = false;

                    if (AllowColumnSelection)
                    {
                        // Hover state is refreshed here so the checks below know whether the click
                        // landed on the menu icon.
                        if (row == -1) // Click on column header area
                        {
                            if (HasColumnHoverMenu)
                            {
                                _hoveredMenuColumn = GetColumnHeaderIndex(pt);
                                _isMenuHovered = _hoveredMenuColumn > -1 && GetHoveredMenuColumnIndex(pt) == _hoveredMenuColumn;
                            }
                            // Ctrl with the left button toggles the clicked column and moves the
                            // anchor to it, and clears everything when no column was hit. A Ctrl
                            // right click changes nothing.
                            if (Keyboard.Modifiers.IsOneOf(ModifierKeys.Control, ModifierKeys.Shift)) // Control or Shift key is pressed
                            {
                                if (Keyboard.Modifiers == ModifierKeys.Control && e.ChangedButton == MouseButton.Left)
                                {
                                    if (col > -1)
                                    {
                                        if (SelectedColumns.Contains(col))
                                            SelectedColumns.Remove(col);
                                        else
                                            SelectedColumns.Add(col);

                                        _selectionStartColumn = col;
                                    }
                                    else
                                    {
                                        SelectedColumns.Clear();
                                    }
                                    isSelectedColumnsChanged = true;
                                }
                                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                                {
                                    // Shift selects the contiguous range between the anchor and
                                    // the clicked column without moving the anchor. Example:
                                    // anchor 2, click 5 selects {2, 3, 4, 5}; a following click on
                                    // 0 selects {0, 1, 2}. With no anchor yet, the clicked column
                                    // becomes the anchor.
                                    SelectedColumns.Clear();
                                    if (col > -1)
                                    {
                                        if (_selectionStartColumn == -1) _selectionStartColumn = col;
                                        if (col > _selectionStartColumn)
                                        {
                                            for (int c = _selectionStartColumn; c <= col; c++)
                                                SelectedColumns.Add(c);
                                        }
                                        else if (col < _selectionStartColumn)
                                        {
                                            for (int c = col; c <= _selectionStartColumn; c++)
                                                SelectedColumns.Add(c);
                                        }
                                        else
                                        {
                                            SelectedColumns.Add(col);
                                        }

                                    }
                                    isSelectedColumnsChanged = true;
                                }
                            }
                            else if ((e.ChangedButton == MouseButton.Left && !_isMenuHovered) || !SelectedColumns.Contains(col))
                            {
                                SelectedColumns.Clear();
                                if (col > -1) SelectedColumns.Add(col);
                                _selectionStartColumn = col;
                                isSelectedColumnsChanged = true;
                            }
                        }
                        else if (SelectedColumns.Count != 1 || !SelectedColumns.Contains(col)) // Click anothre column cell
                        {
                            SelectedColumns.Clear();
                            if (col > -1) SelectedColumns.Add(col);
                            isSelectedColumnsChanged = true;
                        }
                    }
                    if (AllowRowSelection)
                    {
                        // Clicks in the row header strip mirror the column header rules for rows:
                        // Ctrl toggles, Shift extends from the anchor, and a plain click replaces.
                        if (col == -1)
                        {
                            if (Keyboard.Modifiers.IsOneOf(ModifierKeys.Control, ModifierKeys.Shift))
                            {
                                if (Keyboard.Modifiers == ModifierKeys.Control && e.ChangedButton == MouseButton.Left)
                                {
                                    if (row > -1)
                                    {
                                        if (SelectedRows.Contains(row))
                                            SelectedRows.Remove(row);
                                        else
                                            SelectedRows.Add(row);

                                        _selectionStartRow = row;
                                    }
                                    else
                                    {
                                        SelectedRows.Clear();
                                    }
                                    isSelectedRowsChanged = true;
                                }
                                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                                {
                                    SelectedRows.Clear();
                                    if (row > -1)
                                    {
                                        if (_selectionStartRow == -1) _selectionStartRow = row;
                                        if (row > _selectionStartRow)
                                        {
                                            for (int r = _selectionStartRow; r <= row; r++)
                                                SelectedRows.Add(r);
                                        }
                                        else if (row < _selectionStartRow)
                                        {
                                            for (int r = row; r <= _selectionStartRow; r++)
                                                SelectedRows.Add(r);
                                        }
                                        else
                                        {
                                            SelectedRows.Add(row);
                                        }
                                    }
                                    isSelectedRowsChanged = true;
                                }
                            }
                            else if (e.ChangedButton == MouseButton.Left || !SelectedRows.Contains(row))
                            {
                                SelectedRows.Clear();
                                if (row > -1) SelectedRows.Add(row);
                                _selectionStartRow = row;
                                isSelectedRowsChanged = true;
                            }
                        }
                        else if (SelectedRows.Count != 1 || !SelectedRows.Contains(row))
                        {
                            SelectedRows.Clear();
                            if (row > -1) SelectedRows.Add(row);
                            isSelectedRowsChanged = true;
                        }
                    }
                    // A click below the last row or on the top-left corner sets both indices to
                    // -1, leaving nothing active.
                    ActiveRow = row;
                    ActiveColumn = col;
                    // Fires for every click on a cell, even when the cell was already active.
                    if (CellClickCallback != null && ActiveRow > -1 && ActiveColumn > -1)
                        CellClickCallback();
                    // One redraw covers all changes; the callbacks then fire in a fixed order:
                    // active cell, columns, rows.
                    if (isActiveCellChanged || isSelectedColumnsChanged || isSelectedRowsChanged)
                    {
                        this.InvalidateVisual();
                        if (isActiveCellChanged)
                            ActiveCellChangedCallback?.Invoke();
                        if (isSelectedColumnsChanged)
                            SelectedColumnsChangedCallback?.Invoke();
                        if (isSelectedRowsChanged)
                            SelectedRowsChangedCallback?.Invoke();
                    }
                    // The check box hit test uses the cell just activated. The callback is
                    // expected to flip the row's state, and the redraw reads it back through
                    // IsRowCheckedCallback.
                    if (LocationBelongsToCheckBox(pt.X, pt.Y, ActiveColumn, ActiveRow) && RowCheckedChangedCallback != null)
                    {
                        RowCheckedChangedCallback(ActiveRow);
                        this.InvalidateVisual();
                    }
                    _ptStartMove = e.GetPosition(this);
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point pt = e.GetPosition(this);
            // With no resize in progress the move handles cursor feedback, drag start, hover
            // tracking and tooltips; otherwise it resizes.
            if (_resizeColumn == -1)
            {
                // Check if mouse is over a resize-edge in the column header area
                Cursor = GetColumnHeaderEdgeIndex(pt) > -1 ? Cursors.SizeWE : Cursors.Arrow;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    double? distance = MinimumColumnDragDistance;
                    if (_ptStartMove.HasValue && ControlsUtil.IsBigMouseMove(e.GetPosition(this), _ptStartMove.Value, distance, distance))
                    {
                        // A column drag needs column mode with a selection and must not start from
                        // the menu icon; otherwise a row drag is tried when rows are selected in
                        // row mode.
                        if (AllowColumnDrag && HasSelectedColumns && !_isMenuHovered)
                        {
                            DataObject dragData = new DataObject();
                            if (GetColumnsDragObjectsCallback != null)
                            {
                                IEnumerable dataToDrag = GetColumnsDragObjectsCallback(SelectedColumns.ToList());
                                if (dataToDrag != null)
                                {
                                    foreach (object objToDrag in dataToDrag)
                                    {
                                        if (objToDrag is Tuple<string, object> tupleToDrag)
                                            dragData.SetData(tupleToDrag.Item1, tupleToDrag.Item2);
                                        else
                                            dragData.SetData(objToDrag);
                                    }
                                }
                            }
                            // The column list is added last and in index order. OnDragOver and
                            // OnDrop recognise a column drag by this list type and use its first
                            // column's DataGrid to reject drops from other grids.
                            List<DataGridColumn> columnsToDrag = new List<DataGridColumn>();
                            foreach (int index in SelectedColumns.OrderBy(index => index))
                                columnsToDrag.Add(_columns[index]);

                            dragData.SetData(columnsToDrag);

                            ColumnsDragStartingCallback?.Invoke();
                            // DoDragDrop blocks until the drop ends, so
                            // ColumnsDragCompletedCallback runs after the drop or cancellation.
                            DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy | DragDropEffects.Move);
                            ColumnsDragCompletedCallback?.Invoke();
                        }
                        else if (AllowRowDrag && HasSelectedRows)
                        {
                            // Row drags carry only the source grid and the selected row indices,
                            // and allow only Move.
                            DataObject dragData = new DataObject();
                            DataGridRowDragData rowDragData = new DataGridRowDragData(_dataGrid, SelectedRows);
                            dragData.SetData(rowDragData);
                            DragDrop.DoDragDrop(this, dragData, DragDropEffects.Move);
                        }
                    }
                }
                else if (this.HasColumnHoverMenu)
                {
                    // The previous hover state is kept so a redraw is requested only when the
                    // hovered header or the icon state actually changes, not on every mouse move.
                    int prevHoveredMenuColumn = _hoveredMenuColumn;
                    bool prevIsMenuHovered = _isMenuHovered;
                    int columnIndex = GetColumnHeaderIndex(pt);
                    if (columnIndex > -1)
                    {
                        _hoveredMenuColumn = columnIndex;
                        _isMenuHovered = GetHoveredMenuColumnIndex(pt) == columnIndex;
                    }
                    else
                    {
                        _hoveredMenuColumn = -1;
                        _isMenuHovered = false;
                    }
                    if (_hoveredMenuColumn != prevHoveredMenuColumn || _isMenuHovered != prevIsMenuHovered)
                        this.InvalidateVisual();
                }
                ShowToolTip(pt);
            }
            else // Resize Column
            {
                // Example: saved width 120, start X 300 and pointer at 340 give 160. The candidate
                // goes through MakeBetween(25, 1000), the bounds FitColumn uses as well. The
                // stored Width is the display width divided by WidthAdjustmentRatio and truncated;
                // a ratio of 1.25 turns 160 into 128.
                double dx = pt.X - _resizeStartX;
                double width = _resizeSaveWidth + dx;
                width.MakeBetween(25, 1000);
                if (_columns[_resizeColumn].DisplayWidth != width)
                    _columns[_resizeColumn].Width = (int)(width / _columns[_resizeColumn].WidthAdjustmentRatio);
                // The extent and scroll info are refreshed at once so the scrollbars follow the
                // drag, and InvalidateMeasure re-clamps the offsets when the grid narrows.
                CalculateExtentAndVisibleRange();
                this.ScrollOwner.InvalidateScrollInfo();
                this.InvalidateMeasure();
                this.ColumnResizingCallback?.Invoke(_resizeColumn, (int)width);
            }
            base.OnMouseMove(e);
        }
        /// <summary>
        /// Capture and auto-scroll are released for any button. The left button ends a resize,
        /// opens the column menu when released over its icon, or otherwise reports the pending
        /// header click; a resize or an opened menu suppresses that click.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
            this._autoScrollDirection = 0;
            this._timerAutoScroll.Stop();
            if (e.ChangedButton == MouseButton.Left)
            {
                bool columnMenuOpened = false;
                bool columnResized = _resizeColumn > -1;
                if (columnResized)
                {
                    // Reports the stored Width, the unscaled value, rather than the display width
                    // given to ColumnResizingCallback.
                    ColumnResizedCallback?.Invoke(_resizeColumn, _columns[_resizeColumn].Width);
                    _resizeColumn = -1;
                    _resizeStartX = 0;
                    _resizeSaveWidth = 0;
                }
                else if (HasColumnHoverMenu)
                {
                    Point pt = e.GetPosition(this);
                    _hoveredMenuColumn = GetColumnHeaderIndex(pt);
                    _isMenuHovered = _hoveredMenuColumn > -1 && GetHoveredMenuColumnIndex(pt) == _hoveredMenuColumn;
                    if (_hoveredMenuColumn > -1 && _isMenuHovered && ColumnContextMenu != null)
                    {
                        ColumnContextMenu.IsOpen = true;
                        columnMenuOpened = true;
                    }
                }
                if (!columnResized && !columnMenuOpened && ColumnClickCallback != null && _clickColumn > -1)
                {
                    ColumnClickCallback(_clickColumn);
                    _clickColumn = -1;
                }
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                // Makes command bindings re-query CanExecute so menu items reflect the selection
                // just made by the right click.
                CommandManager.InvalidateRequerySuggested();
                // The menu is chosen from the state OnMouseDown has just set: cell menu in cell
                // mode, column menu in column mode, row menu in row mode.
                if (ActiveColumn > -1)
                {
                    if (ActiveRow > -1 && CellContextMenu != null)
                        CellContextMenu.IsOpen = true;
                    else if (ActiveRow == -1 && ColumnContextMenu != null)
                        ColumnContextMenu.IsOpen = true;
                }
                else if (ActiveRow > -1 && RowContextMenu != null)
                {
                    RowContextMenu.IsOpen = true;
                }
            }
            _ptStartMove = null;
            base.OnMouseUp(e);
        }
        /// <summary>
        /// The hover highlight is kept while the column menu is open, so the icon stays highlighted
        /// under it; columnContextMenu_Closed refreshes it later.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Hide Tooltip
            _toolTip.IsOpen = false;
            if (HasColumnHoverMenu && (ColumnContextMenu == null || !ColumnContextMenu.IsOpen) && (_hoveredMenuColumn != -1 || _isMenuHovered))
            {
                _hoveredMenuColumn = -1;
                _isMenuHovered = false;
                this.InvalidateVisual();
            }

            base.OnMouseLeave(e);
        }
        /// <summary>
        /// State is captured before the switch and compared after it; the callbacks fire only for
        /// the parts that changed. A change that keeps both the selection count and the active
        /// index is not reported.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (RowCount == 0 || !HasColumns) return;
            int oldActiveRow = ActiveRow;
            int oldActiveColumn = ActiveColumn;
            int oldSelectedColumns = SelectedColumns.Count;
            int oldSelectedRows = SelectedRows.Count;
            switch (e.Key)
            {
                case Key.Down:
                    e.Handled = true;
                    // Without row selection there is no row mode, so Down from the row header
                    // strip moves into column 0 and selects it.
                    if (ActiveColumn == -1 && !AllowRowSelection)
                    {
                        ActiveColumn = 0;
                        SelectedColumns.Clear();
                        SelectedColumns.Add(ActiveColumn);
                    }
                    if (ActiveRow + 1 <= this.RowCount - 1)
                    {
                        if (ActiveColumn == -1)
                        {
                            // Shift+Down builds a row range around _selectionStartRow. The first
                            // press only sets the anchor; later presses extend below it or shrink
                            // a range that lies above it. Example: anchor 5, active 3, rows {3, 4,
                            // 5}: Down removes 3 and gives {4, 5} with row 4 active.
                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                            {
                                if (_selectionStartRow == -1)
                                {
                                    _selectionStartRow = ActiveRow;
                                    SelectedRows.Clear();
                                    SelectedRows.Add(_selectionStartRow);
                                }
                                else if (SelectedRows.Contains(ActiveRow) && ActiveRow < _selectionStartRow)
                                {
                                    SelectedRows.Remove(ActiveRow);
                                    ActiveRow++;
                                    SelectedRows.Add(ActiveRow);
                                }
                                else
                                {
                                    ActiveRow++;
                                    SelectedRows.Add(ActiveRow);
                                }
                            }
                            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                            {
                                ActiveRow++;
                            }
                            else
                            {
                                ActiveRow++;
                                if (AllowRowSelection)
                                {
                                    SelectedRows.Clear();
                                    SelectedRows.Add(ActiveRow);
                                }
                            }
                        }
                        else
                        {
                            ActiveRow++;
                            if (AllowRowSelection)
                            {
                                SelectedRows.Clear();
                                SelectedRows.Add(ActiveRow);
                            }
                        }
                    }
                    break;
                case Key.Up:
                    e.Handled = true;
                    // As with Down, Up out of the row header strip moves into column 0 when row
                    // mode is not available.
                    if (ActiveColumn == -1 && !AllowRowSelection)
                    {
                        ActiveColumn = 0;
                    }
                    if (ActiveColumn > -1 && !SelectedColumns.Contains(ActiveColumn))
                    {
                        SelectedColumns.Clear();
                        SelectedColumns.Add(ActiveColumn);
                    }
                    if (ActiveRow - 1 >= 0)
                    {
                        if (ActiveColumn == -1)
                        {
                            // Shift+Up mirrors Shift+Down: it extends above the anchor or shrinks
                            // a range that lies below it.
                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                            {
                                if (_selectionStartRow == -1)
                                {
                                    _selectionStartRow = ActiveRow;
                                    SelectedRows.Clear();
                                    SelectedRows.Add(_selectionStartRow);
                                }
                                else if (SelectedRows.Contains(ActiveRow) && ActiveRow > _selectionStartRow)
                                {
                                    SelectedRows.Remove(ActiveRow);
                                    ActiveRow--;
                                    SelectedRows.Add(ActiveRow);
                                }
                                else
                                {
                                    ActiveRow--;
                                    SelectedRows.Add(ActiveRow);
                                }
                            }
                            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                            {
                                ActiveRow--;
                            }
                            else
                            {
                                ActiveRow--;
                                if (AllowRowSelection)
                                {
                                    SelectedRows.Clear();
                                    SelectedRows.Add(ActiveRow);
                                }
                            }
                        }
                        else
                        {
                            ActiveRow--;
                            if (AllowRowSelection)
                            {
                                SelectedRows.Clear();
                                SelectedRows.Add(ActiveRow);
                            }
                        }
                    }
                    else if (AllowColumnSelection)
                    {
                        ActiveRow = -1;
                        SelectedRows.Clear();
                        ActiveColumn = 0;
                    }
                    
                    e.Handled = true;
                    break;
                case Key.Left:
                    if (ActiveColumn - 1 >= 0) 
                    {
                        // Shift+Left and Shift+Right move within a column range around
                        // _selectionStartColumn, extending away from the anchor or shrinking back
                        // toward it.
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift) 
                        {
                            if (_selectionStartColumn == -1)
                            {
                                _selectionStartColumn = ActiveColumn;
                                SelectedColumns.Clear();
                                SelectedColumns.Add(_selectionStartColumn);
                            }
                            else if (SelectedColumns.Contains(ActiveColumn) && ActiveColumn > _selectionStartColumn)
                            {
                                SelectedColumns.Remove(ActiveColumn);
                                ActiveColumn--;
                                SelectedColumns.Add(ActiveColumn);
                            }
                            else
                            {
                                ActiveColumn--;
                                SelectedColumns.Add(ActiveColumn);
                            }
                        }
                        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) 
                        {
                            ActiveColumn--;
                        }
                        else
                        {
                            SelectedColumns.Clear();
                            ActiveColumn--;
                            SelectedColumns.Add(ActiveColumn);
                            _selectionStartColumn = ActiveColumn;
                        }

                    }
                    else if (AllowRowSelection && ActiveRow > -1)
                    {
                        ActiveColumn = -1;
                        SelectedRows.Clear();
                        SelectedRows.Add(ActiveRow);
                    }
                    e.Handled = true;
                    break;
                case Key.Right:
                    // From row mode (ActiveColumn -1), Right moves into column 0.
                    if (ActiveColumn + 1 <= this.Columns.Count - 1)
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift) 
                        {
                            if (_selectionStartColumn == -1)
                            {
                                _selectionStartColumn = ActiveColumn;
                                SelectedColumns.Clear();
                                SelectedColumns.Add(_selectionStartColumn);
                            }
                            else if (SelectedColumns.Contains(ActiveColumn) && ActiveColumn < _selectionStartColumn)
                            {
                                SelectedColumns.Remove(ActiveColumn);
                                ActiveColumn++;
                                SelectedColumns.Add(ActiveColumn);
                            }
                            else
                            {
                                ActiveColumn++;
                                SelectedColumns.Add(ActiveColumn);
                            }
                        }
                        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            ActiveColumn++;
                        } 
                        else 
                        {
                            SelectedColumns.Clear();
                            ActiveColumn++;
                            SelectedColumns.Add(ActiveColumn);
                            _selectionStartColumn = ActiveColumn;
                        }
                    }
                    e.Handled = true;
                    break;
                // Paging moves the active row by the number of full visible rows and stops at the
                // first or last row; EnsureVisible below scrolls to it.
                case Key.PageDown:
                    if (ActiveRow + _visibleRowCount <= this.RowCount - 1)
                        ActiveRow += _visibleRowCount;
                    else
                        ActiveRow = RowCount - 1;
                    e.Handled = true;
                    break;
                case Key.PageUp:
                    if (ActiveRow - _visibleRowCount >= 0)
                        ActiveRow -= _visibleRowCount;
                    else
                        ActiveRow = 0;
                    e.Handled = true;
                    break;

                // Home and End move only the row; the active column is unchanged.
                case Key.Home:
                    ActiveRow = 0;
                    e.Handled = true;
                    break;

                case Key.Enter:
                    StartCellEditing();
                    e.Handled = true;
                    break;

                case Key.End:
                    ActiveRow = RowCount - 1;
                    e.Handled = true;
                    break;

                // Ctrl+Space first switches from cell mode to column mode (or row mode); a second
                // press toggles the active column (or row) in the selection and clears the anchor,
                // so the next Shift range starts fresh. A plain Space acts like a click on the
                // active cell.
                case Key.Space:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        if (AllowColumnSelection && ActiveColumn > -1)
                        {
                            if (ActiveRow > -1)
                                ActiveRow = -1;
                            else
                            {
                                if (SelectedColumns.Contains(ActiveColumn))
                                    SelectedColumns.Remove(ActiveColumn);
                                else
                                    SelectedColumns.Add(ActiveColumn);
                                _selectionStartColumn = -1;
                            }
                        }
                        else if (AllowRowSelection && ActiveRow > -1)
                        {
                            if (ActiveColumn > -1)
                                ActiveColumn = -1;
                            else
                            {
                                if (SelectedRows.Contains(ActiveRow))
                                    SelectedRows.Remove(ActiveRow);
                                else
                                    SelectedRows.Add(ActiveRow);
                                _selectionStartRow = -1;
                            }
                        }
                    }
                    else
                    {
                        if (CellClickCallback != null && ActiveRow > -1 && ActiveColumn > -1)
                        {
                            CellClickCallback();
                        }
                    }
                    e.Handled = true;
                    break;
                // Tab commits the edit and moves to the next column, wrapping to column 0 of the
                // next row; on the last cell it stays put. A rejected edit keeps the editor open.
                // When the grid is not editable Tab is left unhandled, so normal focus navigation
                // continues.
                case Key.Tab:
                    {
                        // Commit Cell Editing
                        if (IsEditable)
                        {
                            if (!AcceptCellEditing()) { e.Handled = true; break; }

                            if (this.ActiveColumn + 1 > this.Columns.Count - 1)
                            {
                                if (this.ActiveRow + 1 < this.RowCount)
                                {
                                    this.ActiveColumn = 0;
                                    this.ActiveRow++;
                                }
                            }
                            else
                            {
                                this.ActiveColumn++;
                            }
                            e.Handled = true;
                        }
                    }
                    break;
            }

            bool isSelectedColumnsChanged = SelectedColumns.Count != oldSelectedColumns || ActiveColumn != oldActiveColumn;
            bool isSelectedRowsChanged = SelectedRows.Count != oldSelectedRows || ActiveRow != oldActiveRow;

            if (isSelectedColumnsChanged || isSelectedRowsChanged)
            {
                // When EnsureVisible scrolled, the scroll already causes a redraw; otherwise the
                // changed highlight needs an explicit one.
                if (!EnsureVisible(ActiveColumn, ActiveRow))
                    this.InvalidateVisual();
                ActiveCellChangedCallback?.Invoke();
            }
            if (isSelectedColumnsChanged)
                SelectedColumnsChangedCallback?.Invoke();
            if (isSelectedRowsChanged)
                SelectedRowsChangedCallback?.Invoke();

            base.OnKeyDown(e);
        }
        /// <summary>
        /// Programmatic activation; -1 is allowed for either index and any other out-of-range value
        /// is ignored. An existing multi-selection is kept when it already contains the target.
        /// Example: columns {1, 2} and ActivateColumnAndRow(2, -1) keep {1, 2}, while (3, -1)
        /// yields {3}. A cleared set is reported as changed even when it was already empty.
        /// </summary>
        public void ActivateColumnAndRow(int col, int row)
        {
            if (!col.IsBetween(-1, _columns.Count - 1)) return;
            if (!row.IsBetween(-1, this.RowCount - 1)) return;

            bool isActiveCellChanged = ActiveRow != row || ActiveColumn != col;
            bool isSelectedColumnsChanged = false;
            bool isSelectedRowsChanged = false;

            ActiveColumn = col;
            ActiveRow = row;
            if (col == -1 || !SelectedColumns.Contains(col))
            {
                SelectedColumns.Clear();
                if (row == -1 && col > -1 && _columns.Count > 0) SelectedColumns.Add(col);
                isSelectedColumnsChanged = true;
            }
            if (row == -1 || !SelectedRows.Contains(row))
            {
                SelectedRows.Clear();
                if (col == -1 && row > -1 && RowCount > 0) SelectedRows.Add(row);
                isSelectedRowsChanged = true;
            }

            if (!EnsureVisible(col, row)) Update();

            if (isActiveCellChanged)
                ActiveCellChangedCallback?.Invoke();
            if (isSelectedColumnsChanged)
                SelectedColumnsChangedCallback?.Invoke();
            if (isSelectedRowsChanged)
                SelectedRowsChangedCallback?.Invoke();
        }
        /// <summary>
        /// Column and row selections count only in their own mode, matching what OnRender
        /// highlights.
        /// </summary>
        public bool HasColumns => !_columns.IsListNullOrEmpty();
        public bool HasSelectedColumns => SelectedColumns != null && SelectedColumns.Any() && ActiveRow == -1;
        public bool HasSingleSelectedColumn => HasSelectedColumns && SelectedColumns.Count == 1;
        public bool HasMultipleSelectedColumns => HasSelectedColumns && SelectedColumns.Count > 1;
        public bool HasAdjacentSelectedColumns
        {
            get
            {
                if (!HasSelectedColumns)
                    return false;

                if (HasSingleSelectedColumn)
                    return true;

                // A single column counts as adjacent, and larger sets must be consecutive, which
                // IsSortedSetAdjacent checks.
                return IsSortedSetAdjacent(SelectedColumns);
            }
        }
        public void UnselectColumns()
        {
            if (HasSelectedColumns)
            {
                // Activating (-1, -1) clears both selections and leaves no active cell.
                ActivateColumnAndRow(-1, -1);
                Update();
            }
        }
        public void ScrollToColumn(int col)
        {
            // Puts the column's left edge at the viewport's left edge, under the row header strip
            // when it is shown, because its location includes _rowHeaderWidth.
            SetHorizontalOffset(GetColumnLocationByIndex(col));
        }
        public void ScrollToRow(int row)
        {
            // The offset is snapped to whole rows, so the row becomes the first one below the
            // header.
            SetVerticalOffset(row * RowHeight);
        }
        public bool HasSelectedRows => SelectedRows != null && SelectedRows.Any() && ActiveColumn == -1;
        public bool HasAdjacentSelectedRows
        {
            get
            {
                if (!HasSelectedRows)
                    return false;

                if (SelectedRows.Count == 1)
                    return true;

                return IsSortedSetAdjacent(SelectedRows);
            }
        }
        /// <summary>
        /// Sized for the widest row number: one '0' per digit of RowCount plus 10 pixels. Example:
        /// 250 rows measure "000"; 0 rows still measure one digit.
        /// </summary>
        private double GetRowHeaderWidth()
        {
            int nrOfIntegerDigits = this.RowCount.ToString().Length;
            return WpfUtil.FormatText(new string('0', nrOfIntegerDigits), this.Typeface, this.FontSize, false, this._headerTextBrush).Width + 10; // Add the constant 10, just for aesthetic reasons.
        }
        public double GetTotalDisplayWidthOfColumns()
        {
            double width = _rowHeaderWidth;
            for (int i = 0; i <= this._columns.Count - 1; i++)
                width += _columns[i].DisplayWidth;
            return width;
        }
        /// <summary>
        /// Content X of the column's left edge, including the row header strip. Example: row header
        /// 30 and widths 100 and 80 give 210 for index 2; a negative index returns _rowHeaderWidth.
        /// </summary>
        public double GetColumnLocationByIndex(int index)
        {
            double location = _rowHeaderWidth;
            for (int i = 0; i <= index; i++)
            {
                if (i == index) return location;
                location += _columns[i].DisplayWidth;
            }
            return location;
        }
        /// <summary>
        /// x is a content coordinate. Positions in the row header strip give -1, or 0 when the flag
        /// is set; positions past the last column give -1, or the last index when the flag is set,
        /// which is what keeps CalculateVisibleRange and drop targeting inside the collection.
        /// </summary>
        public int GetColumnIndexByLocation(double x, bool returnFirstOrLastIndexIfNotWithin = false)
        {
            int columnIndex = -1;
            if (x < _rowHeaderWidth)
            {
                if (returnFirstOrLastIndexIfNotWithin) columnIndex = 0;
                return columnIndex;
            }
            double startX = _rowHeaderWidth;
            for (int i = 0; i <= _columns.Count - 1; i++)
            {
                double endX = startX + _columns[i].DisplayWidth;
                if (x.IsBetween(startX, endX, true))
                {
                    columnIndex = i;
                    break;
                }
                startX = endX;
            }
            if (columnIndex == -1 & returnFirstOrLastIndexIfNotWithin) columnIndex = _columns.Count - 1;
            return columnIndex;
        }
        /// <summary>
        /// Finds the column whose right edge lies within resizeOffset pixels of x. Example: edges
        /// at 130 and 210 with the default 3: x = 208 returns column 1 and x = 170 returns -1.
        /// </summary>
        public int GetColumnIndexByEdgeLocation(double x, int resizeOffset = 3)
        {
            int columnIndex = -1;
            if (x >= 0)
            {
                double startX = this._rowHeaderWidth;
                for (int i = 0; i <= _columns.Count - 1; i++)
                {
                    startX += _columns[i].DisplayWidth;
                    if (x.IsBetween(startX - resizeOffset, startX + resizeOffset, true))
                    {
                        columnIndex = i;
                        break;
                    }
                }
            }
            return columnIndex;
        }
        /// <summary>
        /// Header hit tests take a viewport point. The header row does not scroll vertically, so
        /// only X is shifted by the horizontal offset.
        /// </summary>
        private int GetColumnHeaderEdgeIndex(Point pt)
        {
            if (!IsMouseOverColumnHeaderRow(pt)) return -1;
            return GetColumnIndexByEdgeLocation(pt.X + this.HorizontalOffset);
        }
        private int GetColumnHeaderIndex(Point pt)
        {
            if (!IsMouseOverColumnHeaderRow(pt)) return -1;
            return GetColumnIndexByLocation(pt.X + this.HorizontalOffset);
        }
        private bool IsMouseOverColumnHeaderRow(Point pt)
        {
            return pt.Y.IsBetween(0, HeaderHeight, true);
        }
        /// <summary>
        /// The icon zone is the rightmost 16 pixels of the hovered header, in content coordinates.
        /// </summary>
        private int GetHoveredMenuColumnIndex(Point pt)
        {
            int columnIndex = GetColumnHeaderIndex(pt);
            if (columnIndex > -1)
            {
                double columnImageWidth = 16;
                double columnImageX = GetColumnLocationByIndex(columnIndex) + _columns[columnIndex].DisplayWidth - columnImageWidth;
                if ((pt.X + HorizontalOffset).IsBetween(columnImageX, columnImageX + columnImageWidth, true))
                    return columnIndex;
            }
            return -1;
        }
        /// <summary>
        /// Example: RowHeight and header 20 at offset 0: y = 45 gives Math.Ceiling(1.25) - 1 = 1
        /// and y = 10 gives -1. y = 0 gives -2, which GetRowAndColumnByLocation folds back to -1.
        /// </summary>
        private int GetRowByLocation(double x, double y)
        {
            if (x.IsBetween(0, _extent.Width, true))
                return (int)Math.Ceiling((y + this.VerticalOffset - this.HeaderHeight) / this.RowHeight) - 1;
            return -1;
        }
        /// <summary>
        /// Column -1 marks the row header strip, and only when row headers are shown. Any row above
        /// the first visible row, which means the header area, becomes -1. A point below the last
        /// row yields (-1, -1) so empty space never activates anything.
        /// </summary>
        private void GetRowAndColumnByLocation(double x, double y, out int row, out int column)
        {
            row = GetRowByLocation(x, y);
            if (ShowRowHeaders && x.IsBetween(0, _rowHeaderWidth, true))
                column = -1;
            else
                column = GetColumnIndexByLocation(x + this.HorizontalOffset);
            if (row < _firstVisibleRow) row = -1;
            // Prepare for underfilled grids
            if (row + 1 > this.RowCount)
            {
                column = -1;
                row = -1;
            }
        }
        public double GetRowLocationByIndex(int index)
        {
            return this.HeaderHeight + index * this.RowHeight;
        }
        /// <summary>
        /// The checkbox occupies content x from 4 to 17 past the row header strip in column 0 and
        /// a 13-pixel square vertically centred in the row. Both coordinates are shifted into
        /// content space before the test.
        /// </summary>
        private bool LocationBelongsToCheckBox(double x, double y, int col, int row)
        {
            if (row == -1 || !ColumnHasCheckBox(col)) return false;
            const int CheckBoxOffset = 4;
            const int CheckBoxWidth = 13;
            const int CheckBoxHeight = 13;
            double xStart = _rowHeaderWidth + CheckBoxOffset;
            // Example: RowHeight 19 and row 2: 19 + 38 + (19 - 13) / 2 = 60.
            double yStart = HeaderHeight + RowHeight * row + (RowHeight - CheckBoxHeight) / 2;
            return (x + HorizontalOffset).IsBetween(xStart, xStart + CheckBoxWidth, true) && (y + VerticalOffset).IsBetween(yStart, yStart + CheckBoxHeight, true);
        }

        /// <summary>
        /// The header is exactly one row high. EnsureVisible's bottom test and the editor
        /// visibility test in SetEditTextBoxLocation rely on this equality.
        /// </summary>
        public double HeaderHeight => this.RowHeight;

        /// <summary>
        /// Each setter builds a new frozen brush; frozen brushes cannot change afterwards and
        /// render without change tracking. GridLineColor and GlyphColor also rebuild their pens.
        /// </summary>
        public Color BackColor { get { return _backColor; } set { _backColor = value; _backBrush = new SolidColorBrush(_backColor); _backBrush.Freeze(); } }
        public Color CellBackColor { get { return _cellBackColor; } set { _cellBackColor = value; _cellBackBrush = new SolidColorBrush(_cellBackColor); _cellBackBrush.Freeze(); } }
        public Color CellTextColor { get { return _cellTextColor; } set { _cellTextColor = value; _cellTextBrush = new SolidColorBrush(_cellTextColor); _cellTextBrush.Freeze(); } }
        public Color HeaderBackColor { get { return _headerBackColor; } set { _headerBackColor = value; _headerBackBrush = new SolidColorBrush(_headerBackColor); _headerBackBrush.Freeze(); } }
        public Color HeaderTextColor { get { return _headerTextColor; } set { _headerTextColor = value; _headerTextBrush = new SolidColorBrush(_headerTextColor); _headerTextBrush.Freeze(); } }
        public Color GridLineColor { get { return _gridLineColor; } set { _gridLineColor = value; _gridLineBrush = new SolidColorBrush(_gridLineColor); _gridLineBrush.Freeze(); _gridLinePen = new Pen(_gridLineBrush,1.0); _gridLinePen.Freeze(); } }

        public Color ActiveHeaderBackColor { get { return _activeHeaderBackColor; } set { _activeHeaderBackColor = value; _activeHeaderBackBrush = new SolidColorBrush(_activeHeaderBackColor); _activeHeaderBackBrush.Freeze(); } }
        public Color SelectedHeaderBackColor { get { return _selectedHeaderBackColor; } set { _selectedHeaderBackColor = value; _selectedHeaderBackBrush = new SolidColorBrush(_selectedHeaderBackColor); _selectedHeaderBackBrush.Freeze(); } }

        public Color ActiveCellBackColor { get { return _activeCellBackColor; } set { _activeCellBackColor = value; _activeCellBackBrush = new SolidColorBrush(_activeCellBackColor); _activeCellBackBrush.Freeze(); } }
        public Color SelectedCellBackColor { get { return _selectedCellBackColor; } set { _selectedCellBackColor = value; _selectedCellBackBrush = new SolidColorBrush(_selectedCellBackColor); _selectedCellBackBrush.Freeze(); } }
        
        public Color SelectedHeaderTextColor { get { return _selectedHeaderTextColor; } set { _selectedHeaderTextColor = value; _selectedHeaderTextBrush = new SolidColorBrush(_selectedHeaderTextColor); _selectedHeaderTextBrush.Freeze(); } }
        public Color SelectedCellTextColor { get { return _selectedCellTextColor; } set { _selectedCellTextColor = value; _selectedCellTextBrush = new SolidColorBrush(_selectedCellTextColor); _selectedCellTextBrush.Freeze(); } }

        public Color HoverBackColor { get { return _hoverBackColor; } set { _hoverBackColor = value; _hoverBackBrush = new SolidColorBrush(_hoverBackColor); _hoverBackBrush.Freeze(); } }

        public Color GlyphColor { get { return _glyphColor; } set { _glyphColor = value; _glyphBrush = new SolidColorBrush(_glyphColor); _glyphBrush.Freeze(); _glyphPen = new Pen(_glyphBrush, 1.0); _glyphPen.Freeze(); } }

        public Color CornerIndicatorColor { get { return _cornerIndicatorColor; } set { _cornerIndicatorColor = value; _cornerIndicatorBrush = new SolidColorBrush(_cornerIndicatorColor); _cornerIndicatorBrush.Freeze(); } }

        /// <summary>
        /// Built on first use from the SelectedBorderBrush resource as a dashed pen of 2-pixel
        /// dashes and gaps. FindResource throws when that key cannot be found.
        /// </summary>
        public Pen SelectedCellPen
        {
            get
            {
                if (_selectedCellPen == null)
                {
                    _selectedCellPen = new Pen((Brush)FindResource("SelectedBorderBrush"), 1.0);
                    _selectedCellPen.DashCap = PenLineCap.Square;
                    _selectedCellPen.DashStyle = new DashStyle(new DoubleCollection { 2, 2 }, 0);
                    _selectedCellPen.Freeze();
                }
                return _selectedCellPen;
            }
        }
        /// <summary>
        /// Created from FontName on first access and then reused.
        /// </summary>
        public Typeface Typeface
        {
            get
            {
                if (_typeface == null)
                    _typeface = new Typeface(FontName);
                return _typeface;
            }
        }
        /// <summary>
        /// The base colours are assigned first because the derived ones read them back. Active and
        /// selected cell backgrounds default to Transparent, which OnRender treats as "keep the
        /// custom background".
        /// </summary>
        private void InitializeAppearance()
        {
            BackColor = (Color)FindResource("NormalBackgroundColor");
            CellBackColor = (Color)FindResource("NormalBackgroundColor");
            CellTextColor = (Color)FindResource("ControlTextColor");
            HeaderBackColor = (Color)FindResource("HeaderBackgroundColor");
            HeaderTextColor = (Color)FindResource("ControlTextColor");
            GridLineColor = (Color)FindResource("LightBorderColor");
            HoverBackColor = (Color)FindResource("HoverBackgroundColor");

            GlyphColor = (Color)FindResource("GlyphColor");
            CornerIndicatorColor = (Color)FindResource("CornerIndicatorColor");

            ActiveHeaderBackColor = HeaderBackColor;
            SelectedHeaderBackColor = HeaderBackColor;
            ActiveCellBackColor = Colors.Transparent;
            SelectedCellBackColor = Colors.Transparent;
            SelectedCellTextColor = CellTextColor;
            SelectedHeaderTextColor = HeaderTextColor;
        }

        public bool IsEditable { get; set; }
        public bool IsEditingCell { get; private set; }
        /// <summary>
        /// AcceptCellTextCallback(col, row, text) returning false rejects the text and keeps the
        /// editor open.
        /// </summary>
        public Func<int, int, string, bool> AcceptCellTextCallback { get; set; }

        /// <summary>
        /// The editor is one pixel shorter than a row and has no border or corner radius, so it
        /// fits inside the cell's grid lines. The text input handler lets typing on the focused
        /// grid start an edit with the typed text.
        /// </summary>
        private void InitializeCellEditing()
        {
            const int txtEditHeightAdjustment = 1;

            _txtEdit = ControlFactories.CreateSingleLineTextBoxEx(height: RowHeight - txtEditHeightAdjustment, verticalAlignment: VerticalAlignment.Center);
            _txtEdit.BorderThickness = new Thickness(0);
            _txtEdit.FontFamily = new FontFamily(this.FontName);
            _txtEdit.FontSize = this.FontSize;
            _txtEdit.KeyDown += txtEdit_KeyDown;
            _txtEdit.SetCornerRadius(0.0);

            this.Children.Add(_txtEdit);
            WpfUtil.SetVisibility(false, _txtEdit);

            TextCompositionManager.AddTextInputHandler(this, textCompositionManager_TextInput);
        }

        private void textCompositionManager_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsEditable) return;
            // Keys such as backspace, tab or escape arrive as characters below space; they are
            // swallowed here instead of opening the editor.
            if (e.Text.Any(c => c < ' '))
            {
                // Control characters (backspace, tab, escape, ...) do not start editing
                e.Handled = true;
                return;
            }
            this.StartCellEditing(e.Text);
            e.Handled = true;
        }

        private void txtEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits and moves to the next row, staying on the last row. If
            // AcceptCellTextCallback rejects the text, editing continues on the same row.
            if (e.Key == Key.Return)
            {
                if (AcceptCellEditing() && this.ActiveRow < this.RowCount - 1)
                {
                    this.ActiveRow++;
                    Update();
                    this.ActiveCellChangedCallback?.Invoke();
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                CancelCellEditing();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Typed text replaces the cell content, with the caret after it and left alignment; empty
        /// text loads the cell's current text and alignment instead. A call with no arguments binds
        /// to the parameterless overload below, since C# prefers the candidate that needs no
        /// default arguments.
        /// </summary>
        private void StartCellEditing(string text = "")
        {
            if (!IsEditable) return;
            if (ActiveColumn == -1 || ActiveRow == -1) return;
            
            IsEditingCell = true;
            SetEditTextBoxSize();
            SetEditTextBoxLocation();
            _txtEdit.Focus();
            if (string.IsNullOrEmpty(text))
            {
                if (GetCellTextAlignmentColorCallback != null)
                {
                    var alignmentCustomBackgroundCustomTextColor = GetCellTextAlignmentColorCallback(ActiveColumn, ActiveRow);
                    _txtEdit.Text = alignmentCustomBackgroundCustomTextColor.Item1;
                    _txtEdit.TextAlignment = alignmentCustomBackgroundCustomTextColor.Item2;
                }
            }
            else
            {
                _txtEdit.Text = text;
                _txtEdit.SelectionStart = text.Length;
                _txtEdit.TextAlignment = TextAlignment.Left;
            }
        }
        /// <summary>
        /// Opens the editor on the active cell with its current text and alignment and puts the
        /// caret at the end; used by Enter, double click and Tab.
        /// </summary>
        private void StartCellEditing()
        {
            if (!IsEditable) return;
            if (ActiveColumn == -1 || ActiveRow == -1) return;
            
            IsEditingCell = true;
            SetEditTextBoxSize();
            SetEditTextBoxLocation();
            _txtEdit.Focus();
            if (GetCellTextAlignmentColorCallback != null)
            {
                var alignmentCustomBackgroundCustomTextColor = GetCellTextAlignmentColorCallback(ActiveColumn, ActiveRow);
                _txtEdit.Text = alignmentCustomBackgroundCustomTextColor.Item1;
                _txtEdit.TextAlignment = alignmentCustomBackgroundCustomTextColor.Item2;
            }
            _txtEdit.SelectionStart = _txtEdit.Text.Length;
        }
        /// <summary>
        /// One pixel narrower than the column, matching GetCellRect, so the editor leaves the
        /// vertical grid line visible.
        /// </summary>
        private void SetEditTextBoxSize()
        {
            if (IsEditingCell && ActiveColumn != -1)
            {
                _txtEdit.Width = _columns[ActiveColumn].DisplayWidth - 1;
            }
        }
        /// <summary>
        /// Viewport position of the active cell. A top below HeaderHeight (which equals RowHeight)
        /// means the row is scrolled under or above the header, so the editor is hidden instead of
        /// covering the header row.
        /// </summary>
        private void SetEditTextBoxLocation()
        {
            if (IsEditingCell)
            {
                double yLocation = ActiveRow * RowHeight + HeaderHeight - this.VerticalOffset;
                if (yLocation >= RowHeight)
                {
                    WpfUtil.SetVisibility(true, _txtEdit);
                    Canvas.SetLeft(_txtEdit, GetColumnLocationByIndex(ActiveColumn) - HorizontalOffset);
                    Canvas.SetTop(_txtEdit, yLocation);

                }
                else
                {
                    WpfUtil.SetVisibility(false, _txtEdit);
                }

            }
        }
        /// <summary>
        /// Returns true when nothing is being edited, so callers can call it unconditionally before
        /// moving. On acceptance focus returns to the grid so the keyboard handlers take over
        /// again.
        /// </summary>
        public bool AcceptCellEditing()
        {
            if (IsEditingCell)
            {
                if (AcceptCellTextCallback != null && !AcceptCellTextCallback(ActiveColumn, ActiveRow, _txtEdit.Text))
                    return false;
                WpfUtil.SetVisibility(false, _txtEdit);
                this.Focus();
                IsEditingCell = false;
                Update();
            }
            return true;
        }
        /// <summary>
        /// Hides the editor and discards its text; the callback is not consulted.
        /// </summary>
        private void CancelCellEditing()
        {
            if (IsEditingCell)
            {
                WpfUtil.SetVisibility(false, _txtEdit);
                this.Focus();
                IsEditingCell = false;
                Update();
            }
        }
        /// <summary>
        /// Only column 0 can show check boxes.
        /// </summary>
        private bool ColumnHasCheckBox(int col)
        {
            return col == 0 && HasCheckBoxes;
        }
        /// <summary>
        /// Fits each column and refreshes once at the end; a limitWidth of 0 or less removes the
        /// upper bound.
        /// </summary>
        public void FitColumns(int limitWidth = 1000)
        {
            for (int i = 0; i < _columns.Count; i++)
                FitColumn(i, limitWidth);
            Update();
        }
        public void FitColumn(int col, int limitWidth = 1000)
        {
            // Starting width is the bold header text plus room for the sort arrow (24) or a margin
            // (4), plus 6. Only rows in the visible range are measured, capped at as many rows as
            // fit the virtual screen height.
            double maximumColumnWidth = WpfUtil.FormatText(_columns[col].Name.AbbreviateMultilineTextWithEllipsis(), Typeface, FontSize, true, _cellTextBrush).Width + (_columns[col].SortIndicatorType == DataGridSortIndicatorType.None ? ColumnMenuMargin : 24) + 6;
            int maxHeightOnScreen = (int)(SystemParameters.VirtualScreenHeight / RowHeight);
            int lastVisibleRowOnScreen = _firstVisibleRow + maxHeightOnScreen > _lastVisibleRow ? _lastVisibleRow : _firstVisibleRow + maxHeightOnScreen;
            for (int row = _firstVisibleRow; row <= lastVisibleRowOnScreen; row++)
            {
                Tuple<string, TextAlignment, Brush, Brush> alignmentCustomBackgroundCustomTextColor = new Tuple<string, TextAlignment, Brush, Brush>(String.Empty, TextAlignment.Left, null, null);
                if (GetCellTextAlignmentColorCallback != null)
                {
                    alignmentCustomBackgroundCustomTextColor = GetCellTextAlignmentColorCallback(col, row);
                }
                bool isFontBold = false;
                if (GetFontBoldCallback != null)
                {
                    isFontBold = GetFontBoldCallback(col, row);
                }
                // Each cell adds 6 pixels of padding; the widest value wins. Example: header 60
                // becomes 70, the widest cell 130 becomes 136, and 136 is kept.
                double cellTextWidth = WpfUtil.FormatText(alignmentCustomBackgroundCustomTextColor.Item1.AbbreviateMultilineTextWithEllipsis(), Typeface, FontSize, isFontBold, _cellTextBrush).Width + 6;

                if (cellTextWidth > maximumColumnWidth)
                    maximumColumnWidth = cellTextWidth;
            }
            // Converted to the stored Width by dividing by WidthAdjustmentRatio, passed through
            // MakeBetween(25, 1000), then capped at limitWidth. The resized callback fires only
            // when the width actually changes.
            int maximumColumnWidthInt = (int)(maximumColumnWidth / _columns[col].WidthAdjustmentRatio);
            maximumColumnWidthInt.MakeBetween(25, 1000);
            if (limitWidth > 0 && maximumColumnWidthInt > limitWidth)
            {
                maximumColumnWidthInt = limitWidth;
            }
            if (_columns[col].Width != maximumColumnWidthInt)
            {
                _columns[col].Width = maximumColumnWidthInt;
                ColumnResizedCallback?.Invoke(col, maximumColumnWidthInt);
            }
        }
        /// <summary>
        /// Works only when the pointer enters a different cell or header; the old tooltip is closed
        /// first. Row header cells (column -1) get no tooltip.
        /// </summary>
        private void ShowToolTip(Point pt)
        {
            GetRowAndColumnByLocation(pt.X, pt.Y, out int row, out int column);
            if (_toolTipRow != row || _toolTipColumn != column)
            {
                _toolTip.IsOpen = false;
                _toolTipRow = row;
                _toolTipColumn = column;
                if (_toolTipColumn == -1) return;
                if (_toolTipRow == -1) // Column headers
                {
                    // When GetMultilineToolTip returns text it is shown as is. Otherwise the
                    // header name is shown only when it is wider than the column minus the room
                    // for the sort arrow or menu icon (16) or a plain margin (4).
                    string toolTip = ControlsUtil.GetMultilineToolTip(_columns[_toolTipColumn].Name, 3, 150);
                    if (!string.IsNullOrEmpty(toolTip))
                    {
                        _toolTip.Content = toolTip;
                        _toolTip.IsOpen = true;

                    }
                    else
                    {
                        int columnMenuOffset = _columns[_toolTipColumn].SortIndicatorType == DataGridSortIndicatorType.None && column != _hoveredMenuColumn ? ColumnMenuMargin : 16;
                        int maxColumnWidth = _columns[_toolTipColumn].DisplayWidth - columnMenuOffset;
                        double columnTextWidth = WpfUtil.FormatText(_columns[_toolTipColumn].Name, Typeface, FontSize, true, _cellTextBrush).Width;
                        if (columnTextWidth > maxColumnWidth)
                        {
                            _toolTip.Content = _columns[_toolTipColumn].Name.AbbreviateWithEllipsis(150);
                            _toolTip.IsOpen = true;
                        }
                    }
                }
                else
                {
                    // Cells follow the same rule with a fixed 4-pixel padding, and only when
                    // EnableCellToolTips is on and the cell has text.
                    if (!this.EnableCellToolTips) return;
                    Tuple<string, TextAlignment, Brush, Brush> alignmentColorText = new Tuple<string, TextAlignment, Brush, Brush>(String.Empty, TextAlignment.Left, null, null);
                    if (GetCellTextAlignmentColorCallback != null)
                    {
                        alignmentColorText = GetCellTextAlignmentColorCallback(_toolTipColumn, _toolTipRow);
                    }
                    if (!string.IsNullOrEmpty(alignmentColorText.Item1))
                    {
                        string toolTip = ControlsUtil.GetMultilineToolTip(alignmentColorText.Item1, 3, 150);
                        if (!string.IsNullOrEmpty(toolTip))
                        {
                            _toolTip.Content = toolTip;
                            _toolTip.IsOpen = true;
                        }
                        else
                        {
                            const int columnTextOffset = 4;
                            int maxColumnWidth = _columns[_toolTipColumn].DisplayWidth - columnTextOffset;
                            double cellTextWidth = WpfUtil.FormatText(alignmentColorText.Item1, Typeface, FontSize, false, _cellTextBrush).Width;
                            if (cellTextWidth > maxColumnWidth)
                            {
                                _toolTip.Content = alignmentColorText.Item1.AbbreviateWithEllipsis(150);
                                _toolTip.IsOpen = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only one marker exists at a time; callers remove the old one before adding. X is the
        /// column's left edge, or its right edge when inserting after, in viewport coordinates. The
        /// marker goes into the parent's adorner layer only when it falls inside the viewport.
        /// </summary>
        public void AddColumnInsertionAdorner(int index, bool after)
        {
            if (_columnInsertionAdorner == null)
            {
                double startX = GetColumnLocationByIndex(index) - HorizontalOffset;
                if (after) startX += Columns[index].DisplayWidth;
                _columnInsertionAdorner = new VerticalInsertionAdorner(this, false, startX);
                if (startX.IsBetween(0, _viewport.Width, true))
                    AdornerLayer.GetAdornerLayer((Visual)this.Parent).Add(_columnInsertionAdorner);
            }
        }
        public void RemoveColumnInsertionAdorner()
        {
            if (_columnInsertionAdorner != null)
            {
                AdornerLayer.GetAdornerLayer((Visual)this.Parent).Remove(_columnInsertionAdorner);
                _columnInsertionAdorner = null;
            }
        }
        public void AddRowInsertionAdorner(int index, bool after)
        {
            if (_rowInsertionAdorner == null)
            {
                // The offset from the first visible row gives a viewport Y, since the vertical
                // offset is a whole number of rows.
                double startY = (index - _firstVisibleRow) * RowHeight + HeaderHeight;
                if (after) startY += RowHeight;
                _rowInsertionAdorner = new HorizontalInsertionAdorner(this, false, 0, startY);
                if (startY.IsBetween(0, _viewport.Height, true))
                    AdornerLayer.GetAdornerLayer((Visual)this.Parent).Add(_rowInsertionAdorner);
            }
        }
        public void RemoveRowInsertionAdorner()
        {
            if (_rowInsertionAdorner != null)
            {
                AdornerLayer.GetAdornerLayer((Visual)this.Parent).Remove(_rowInsertionAdorner);
                _rowInsertionAdorner = null;
            }
        }
        /// <summary>
        /// Effects start at None so unsupported or rejected data shows the no-drop cursor. Column
        /// drags need a list from this same grid, and Ctrl switches to copy. The marker is rebuilt
        /// on every move, and the pointer within AutoScrollOffset pixels of the left or right edge
        /// sets the horizontal auto-scroll direction.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            if (!AllowColumnDrop && !AllowRowDrop) return;
            if (AllowColumnDrop && e.Data.GetDataPresent(typeof(List<DataGridColumn>)))
            {
                List<DataGridColumn> columns = e.Data.SafeGetFromDataObject<List<DataGridColumn>>();
                if (columns.IsListNullOrEmpty()) return;
                if (columns[0].DataGrid != _dataGrid) return;
                bool isCopyMode = Keyboard.Modifiers == ModifierKeys.Control;
                Point pt = e.GetPosition(this);
                int index = GetColumnIndexByLocation(pt.X + HorizontalOffset, true);
                if (index == -1) return;
                double x = GetColumnLocationByIndex(index) - HorizontalOffset;

                RemoveColumnInsertionAdorner();
                _isHorizontalAutoScroll = true;
                if (pt.X < AutoScrollOffset)
                    _autoScrollDirection = -1;
                else if (pt.X > _viewport.Width - AutoScrollOffset)
                    _autoScrollDirection = 1;
                else
                    _autoScrollDirection = 0;

                // Dropping onto one of the selected columns is a no-op for a move, so no marker is
                // shown.
                if (!isCopyMode && this.SelectedColumns.Contains(index)) return;

                // Insertion goes after the target column when the pointer is in its right half.
                // Example: column at x 100 and width 80, pointer at 150 > 140, so after.
                bool insertAfter = pt.X > (x + Columns[index].DisplayWidth / 2);
                if (!isCopyMode)
                {
                    foreach (DataGridColumn columnToDrag in columns)
                    {
                        int oldColumnIndex = _columns.IndexOf(columnToDrag);
                        // A move that would leave a dragged column where it is gets no marker:
                        // dropping on the column itself, after its left neighbour, or before its
                        // right neighbour.
                        if (index == oldColumnIndex || (index == oldColumnIndex - 1 && insertAfter) || (index == oldColumnIndex + 1 && !insertAfter))
                            return;
                    }
                }
                AddColumnInsertionAdorner(index, insertAfter);
                e.Effects = isCopyMode ? DragDropEffects.Copy : DragDropEffects.Move;
                e.Handled = true;
            }
            // Row drags from this grid follow the same pattern vertically, with auto-scroll near
            // the top and bottom edges, Move only, and the same rule for drop positions that
            // change nothing.
            if (AllowRowDrop && e.Data.GetDataPresent(typeof(DataGridRowDragData)))
            {
                DataGridRowDragData rowDragData = e.Data.SafeGetFromDataObject<DataGridRowDragData>();
                if (rowDragData.Rows.IsEnumerableNullOrEmpty()) return;
                if (rowDragData.DataGrid != _dataGrid) return;
                Point pt = e.GetPosition(this);
                int index = GetRowByLocation(pt.X, pt.Y);
                if (index == -1) return;
                double y = GetRowLocationByIndex(index) - this.VerticalOffset;

                RemoveRowInsertionAdorner();
                _isHorizontalAutoScroll = false;
                if (pt.Y < AutoScrollOffset)
                    _autoScrollDirection = -1;
                else if (pt.Y > _viewport.Height - AutoScrollOffset)
                    _autoScrollDirection = 1;
                else
                    _autoScrollDirection = 0;
                bool insertAfter = pt.Y > y + RowHeight / 2;
                foreach (int oldRowIndex in rowDragData.Rows)
                {
                    if (index == oldRowIndex || (index == oldRowIndex - 1 && insertAfter) || (index == oldRowIndex + 1 && !insertAfter))
                        return;
                }
                AddRowInsertionAdorner(index, insertAfter);
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
            if (_autoScrollDirection != 0)
                _timerAutoScroll.Start();
            else
                _timerAutoScroll.Stop();
        }
        /// <summary>
        /// Both local handlers run; each reads its own data format and returns early when that
        /// format is absent or disabled. The drop position and the no-op checks are recomputed
        /// because OnDragOver keeps no record of them.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            void HandleColumnsDrop()
            {
                if (AllowColumnDrop)
                {
                    RemoveColumnInsertionAdorner();
                    List<DataGridColumn> columnsToDrag = e.Data.SafeGetFromDataObject<List<DataGridColumn>>();
                    if (columnsToDrag == null) return;
                    e.Handled = true;
                    bool isCopyMode = Keyboard.Modifiers == ModifierKeys.Control;
                    Point pt = e.GetPosition(this);
                    int index = GetColumnIndexByLocation(pt.X + HorizontalOffset, true);
                    if (index == -1) return;
                    double x = GetColumnLocationByIndex(index) - this.HorizontalOffset;
                    bool insertAfter = pt.X > (x + Columns[index].DisplayWidth / 2);

                    if (!isCopyMode)
                    {
                        foreach (DataGridColumn columnToDrag in columnsToDrag)
                        {
                            int oldColumnIndex = _columns.IndexOf(columnToDrag);
                            if (index == oldColumnIndex || (index == oldColumnIndex - 1 && insertAfter) || (index == oldColumnIndex + 1 && !insertAfter))
                                return;
                        }
                    }
                    // Converted to "insert after this index". Example: the left half of column 0
                    // gives -1, meaning before the first column.
                    int newIndex = insertAfter ? index : index - 1;
                    this.ColumnsDropCallback?.Invoke(columnsToDrag, newIndex);
                }
            }

            void HandleRowsDrop()
            {
                if (AllowRowDrop)
                {
                    RemoveRowInsertionAdorner();
                    DataGridRowDragData rowDragData = e.Data.SafeGetFromDataObject<DataGridRowDragData>();
                    if (rowDragData == null || rowDragData.Rows.IsEnumerableNullOrEmpty() || rowDragData.DataGrid != _dataGrid) return;
                    e.Handled = true;
                    Point pt = e.GetPosition(this);
                    int index = GetRowByLocation(pt.X, pt.Y);
                    if (index == -1) return;
                    double y = GetRowLocationByIndex(index) - this.VerticalOffset;
                    bool insertAfter = pt.Y > y + RowHeight / 2;
                    foreach (int oldRowIndex in rowDragData.Rows)
                    {
                        if (index == oldRowIndex || (index == oldRowIndex - 1 && insertAfter) || (index == oldRowIndex + 1 && !insertAfter))
                            return;
                    }
                    
                    int newIndex = insertAfter ? index : index - 1;
                    this.RowsDropCallback?.Invoke(rowDragData, newIndex);
                }
            }

            // Auto-scroll stops on any drop, and the drag start point is cleared so the next mouse
            // move cannot start another drag.
            if (!AllowColumnDrop && !AllowRowDrop) return;
            _timerAutoScroll.Stop();
            HandleColumnsDrop();
            HandleRowsDrop();
            _ptStartMove = null;
        }

        /// <summary>
        /// Leaving the control during a drag stops auto-scroll and removes both markers.
        /// </summary>
        protected override void OnDragLeave(DragEventArgs e)
        {
            _timerAutoScroll.Stop();
            RemoveColumnInsertionAdorner();
            RemoveRowInsertionAdorner();
            e.Handled = true;
        }

        /// <summary>
        /// Shared by all instances and keyed by font name and size, so the search in
        /// CalculateTextTruncationLength runs once per font setting.
        /// </summary>
        static Dictionary<(string fontName, double fontSize) , int> TextTruncationLenCache = new Dictionary<(string fontName, double fontSize) , int>(5);
        public static int CalculateTextTruncationLength(string fontName, double fontSize, Brush brush)
        {
            (string fontName, double fontSize) key = (fontName, fontSize);
            if (TextTruncationLenCache.TryGetValue(key, out int value))
            {
                return value;
            }
            // The lambda compares the width of the first prefixIndex + 1 dots with the 1000-pixel
            // target. A non-negative index is turned into a character count by adding one, and a
            // negative result is converted with the bitwise complement.
            string text = new string('.', 1000);
            int index = HelperUtil.BinarySearch(0, text.Length, 1000, (int prefixIndex, int targetWidth) => WpfUtil.FormatText(text.Substring(0, prefixIndex + 1), fontName, fontSize, false, brush).Width.CompareTo(targetWidth));
            int result = index < 0 ? ~index : index + 1;
            TextTruncationLenCache[key] = result;
            return result;
        }

        /// <summary>
        /// Rounded up to whole pixels. Example: size 11 with LineSpacing 1.2 gives
        /// Math.Ceiling(13.2) = 14.
        /// </summary>
        public static double CalculateTextLineHeight(string fontName, double fontSize)
        {
            FontFamily fontFamily = new FontFamily(fontName);
            return Math.Ceiling(fontSize * fontFamily.LineSpacing);
        }

        /// <summary>
        /// The set iterates in ascending order, so any gap larger than 1 between neighbours breaks
        /// adjacency. Example: {2, 3, 4} is adjacent and {2, 4} is not; an empty set returns true.
        /// </summary>
        private static bool IsSortedSetAdjacent(SortedSet<int> set)
        {
            int? prevValue = null;
            foreach (int value in set)
            {
                if (prevValue is int numPrevValue && value - numPrevValue != 1)
                {
                    return false;
                }
                prevValue = value;
            }
            return true;
        }
    }
}
