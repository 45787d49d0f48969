using System;
using System.Windows;
using System.Windows.Media;

namespace Renmerix.Controls.DataGrid
{
    /// <summary>
    /// A column of DataGridControl: its name, stored width and header indicators. The grid draws
    /// it at DisplayWidth, the stored width scaled by the collection's adjustment ratio.
    /// </summary>
    internal class DataGridColumn
    {
        public static readonly Lazy<Geometry> ArrowUpGeometry = new Lazy<Geometry>(() => Freeze(Geometry.Parse("M0,5 L4,0 L8,5 Z")));
        public static readonly Lazy<Geometry> ArrowDownGeometry = new Lazy<Geometry>(() => Freeze(Geometry.Parse("M0,0 L8,0 L4,5 Z")));
        public static readonly Lazy<Geometry> CornerIndicatorGeometry = new Lazy<Geometry>(() => Freeze(Geometry.Parse("M0,0 L6,0 L6,6 Z")));

        private DataGridHighlightType _highlightType;
        private Pen _highlightPen;

        public DataGridColumn(string name, int width)
        {
            Name = name;
            Width = width;
        }

        public string Name { get; set; }

        /// <summary>
        /// Width in pixels before the adjustment ratio.
        /// </summary>
        public int Width { get; set; }

        public double WidthAdjustmentRatio { get; set; } = 1;

        public int DisplayWidth => (int)Math.Round(Width * WidthAdjustmentRatio);

        public DataGridControl DataGrid { get; set; }

        public DataGridSortIndicatorType SortIndicatorType { get; set; }

        /// <summary>
        /// Brush of the sort arrow; null draws it with the grid's glyph brush.
        /// </summary>
        public Brush SortIndicatorBrush { get; set; }

        public DataGridHighlightType HighlightType
        {
            get => _highlightType;
            set
            {
                _highlightType = value;
                _highlightPen = null;
            }
        }

        /// <summary>
        /// The 2-pixel line drawn along the top of the header, solid or dotted by HighlightType.
        /// </summary>
        public Pen HighlightPen
        {
            get
            {
                if (_highlightPen == null)
                {
                    var pen = new Pen(SystemColors.HighlightBrush, 2);
                    if (_highlightType == DataGridHighlightType.DottedLine)
                    {
                        pen.DashStyle = DashStyles.Dot;
                    }
                    pen.Freeze();
                    _highlightPen = pen;
                }
                return _highlightPen;
            }
        }

        public bool HasCornerIndicator { get; set; }

        private static Geometry Freeze(Geometry geometry)
        {
            geometry.Freeze();
            return geometry;
        }
    }
}
