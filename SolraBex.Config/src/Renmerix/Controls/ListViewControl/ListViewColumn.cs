/*
 * Describes one column of the list view control: the item property it is bound to, the property
 * that supplies its display text, its width, text brush, alignment and current sort direction.
 * Only the parameterless and two-argument constructors start Width at DefaultWidth. The overloads
 * that take a width set it directly.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Renmerix.Controls.ListViewControl
{
    internal class ListViewColumn
    {
        #region Constants

        /// <summary>
        /// Width given to a column when no width is passed to the constructor.
        /// </summary>
        public const int DefaultWidth = 80;

        public const int MinWidth = 25;

        public const int MaxWidth = 1000;
        #endregion

        #region Public Properties

        public string Name { get; set; } = string.Empty;

        public string PropertyName { get; set; } = string.Empty;

        public string DisplayPropertyName { get; set; } = string.Empty;

        public double Width { get; set; }

        public Brush TextBrush { get; set; }

        public TextAlignment Alignment { get; set; }

        /// <summary>
        /// A null value stands for no sort direction on this column.
        /// </summary>
        public ListSortDirection? SortDirection { get; set; }
        #endregion

        #region Setup

        public ListViewColumn()
        {
            Width = DefaultWidth;
        }

        /// <summary>
        /// DisplayPropertyName starts equal to propertyName, so the text shown comes from the same
        /// property the column is bound to.
        /// </summary>
        public ListViewColumn(string name, string propertyName)
            : this()
        {
            Name = name;
            PropertyName = propertyName;
            DisplayPropertyName = propertyName;
        }

        public ListViewColumn(string name, string propertyName, double width)
        {
            Name = name;
            PropertyName = propertyName;
            DisplayPropertyName = propertyName;
            Width = width;
        }

        public ListViewColumn(string name, string propertyName, double width, TextAlignment alignment)
        {
            Name = name;
            PropertyName = propertyName;
            DisplayPropertyName = propertyName;
            Width = width;
            Alignment = alignment;
        }

        /// <summary>
        /// This is the only overload where the displayed property can differ from PropertyName.
        /// </summary>
        public ListViewColumn(string name, string propertyName, string displayPropertyName, double width, TextAlignment alignment)
        {
            Name = name;
            PropertyName = propertyName;
            DisplayPropertyName = displayPropertyName;
            Width = width;
            Alignment = alignment;
        }
        #endregion
    }
}
