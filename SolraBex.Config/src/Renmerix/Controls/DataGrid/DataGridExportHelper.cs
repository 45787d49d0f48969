/*
 * Turns grid cells, column headers and row numbers into text for the clipboard. Cell text always
 * comes from the grid's GetCellTextAlignmentColorCallback through GetCellText. The public methods
 * each make a StringBuilder and pass it to a private helper, which appends to it. Cells in a row
 * are separated by tabs and rows by "\r\n". Tabs inside cell text are turned into spaces so they
 * do not start new columns.
 */
using Renmerix.CSContracts.Util;
using System.Collections.Generic;
using System.Text;

namespace Renmerix.Controls.DataGrid
{
    static class DataGridExportHelper
    {
        #region Cell

        /// <summary>
        /// Is the cell location valid?
        /// </summary>
        public static bool IsValidCellLocaton(DataGridControl dataGrid, int col, int row)
        {
            // A location is valid only when the row is below RowCount and the column list is
            // non-empty with the column below its count; negative indexes fail.
            return
                (row >= 0 && row < dataGrid.RowCount) &&
                !CollectionUtil.IsListNullOrEmpty(dataGrid.Columns) && (col >= 0 && col < dataGrid.Columns.Count);
        }

        /// <summary>
        /// Returns the first item of the callback's tuple, or null when no callback is set or the
        /// location is invalid.
        /// </summary>
        public static string GetCellText(DataGridControl dataGrid, int col, int row)
        {
            if (dataGrid.GetCellTextAlignmentColorCallback != null && IsValidCellLocaton(dataGrid, col, row))
            {
                return dataGrid.GetCellTextAlignmentColorCallback(col, row).Item1;
            }

            return null;
        }

        public static string GetActiveCellText(DataGridControl dataGrid)
        {
            return GetCellText(dataGrid, dataGrid.ActiveColumn, dataGrid.ActiveRow);
        }

        #endregion Cell

        #region Cell range / Columns

        /// <summary>
        /// Writes the header line first when asked; each row then starts with "\r\n" once the
        /// builder has content. For example, columns [2, 5] with headers A and B and two rows give
        /// "A\tB\r\na1\tb1\r\na2\tb2".
        /// </summary>
        public static string ColumnsToString(DataGridControl dataGrid, List<int> columnIndexes, bool withHeaders)
        {
            var sb = new StringBuilder();

            if (withHeaders)
            {
                ColumnHeadersToStringInternal(sb, dataGrid, columnIndexes);
            }

            CellsToStringInternal(sb, dataGrid, columnIndexes);

            return sb.ToString();
        }

        #endregion Cell columns

        #region Column headers

        public static string ColumnHeadersToString(DataGridControl dataGrid, List<int> columnIndexes)
        {
            var sb = new StringBuilder();
            // Uses "\r\n" instead of the default tab, so a headers-only copy puts each header on
            // its own line.
            ColumnHeadersToStringInternal(sb, dataGrid, columnIndexes, "\r\n");

            return sb.ToString();
        }

        #endregion Column headers

        #region Row headers

        public static string RowsToString(DataGridControl dataGrid, List<int> rowNumbers, bool withNumbers)
        {
            var sb = new StringBuilder();
            RowsToStringInternal(sb, dataGrid, rowNumbers, withNumbers);

            return sb.ToString();
        }

        public static string RowNumbersToString(DataGridControl dataGrid, List<int> rowNumbers)
        {
            var sb = new StringBuilder();
            RowNumbersToStringInternal(sb, rowNumbers, "\r\n");

            return sb.ToString();
        }

        #endregion Row headers

        #region Helper - Columns

        /// <summary>
        /// The delimiter goes only between items, never after the last; for example, three columns
        /// give two delimiters.
        /// </summary>
        static void ColumnHeadersToStringInternal(StringBuilder sb, DataGridControl dataGrid, List<int> columnIndexes, string delimiter = "\t")
        {
            for (var c = 0; c <= columnIndexes.Count - 1; c++)
            {
                var col = columnIndexes[c];
                sb.Append(dataGrid.Columns[col].Name);

                if (c < columnIndexes.Count - 1)
                {
                    sb.Append(delimiter);
                }
            }
        }

        static void CellsToStringInternal(StringBuilder sb, DataGridControl dataGrid, List<int> columnIndexes)
        {
            for (var row = 0; row <= dataGrid.RowCount - 1; row++)
            {
                // The line break goes before a row only when the builder already has text, so the
                // output neither starts nor ends with a line break.
                if (sb.Length > 0)
                {
                    sb.Append("\r\n");
                }

                for (var c = 0; c <= columnIndexes.Count - 1; c++)
                {
                    var col = columnIndexes[c];
                    var s = GetCellText(dataGrid, col, row);

                    // format for Excel
                    s = s?.Replace("\t", "    "); // tab -> 4 spaces

                    sb.Append(s);

                    if (c < columnIndexes.Count - 1)
                    {
                        sb.Append("\t");
                    }
                }
            }
        }

        #endregion Helper - Columns

        #region Helper - Rows

        /// <summary>
        /// Exports every column of each listed row. When withNumbers is set, the row index in the
        /// list is written first, followed by a tab only if the grid has columns.
        /// </summary>
        static void RowsToStringInternal(StringBuilder sb, DataGridControl dataGrid, List<int> rowNumbers, bool withNumbers)
        {
            for (var r = 0; r <= rowNumbers.Count - 1; r++)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\r\n");
                }

                // number
                var row = rowNumbers[r];
                if (withNumbers)
                {
                    sb.Append(row.ToString());

                    if (dataGrid.Columns.Count > 0)
                    {
                        sb.Append("\t");
                    }
                }

                // row
                for (var col = 0; col <= dataGrid.Columns.Count - 1; col++)
                {
                    var s = GetCellText(dataGrid, col, row);

                    // format for Excel
                    s = s?.Replace("\t", "    "); // tab -> 4 spaces

                    sb.Append(s);

                    if (col < dataGrid.Columns.Count - 1)
                    {
                        sb.Append("\t");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the row indexes as given, separated by the delimiter, with none after the last.
        /// </summary>
        static void RowNumbersToStringInternal(StringBuilder sb, List<int> rowNumbers, string delimiter = "\t")
        {
            for (var r = 0; r <= rowNumbers.Count - 1; r++)
            {
                var row = rowNumbers[r];
                sb.Append(row.ToString());

                if (r < rowNumbers.Count - 1)
                {
                    sb.Append(delimiter);
                }
            }
        }

        #endregion Helper - Rows
    }
}
