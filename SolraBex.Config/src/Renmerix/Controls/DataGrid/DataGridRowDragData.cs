/*
 * Carries the source grid and its row indexes, sorted by SortedSet, as drag data for a row drag.
 */
using System.Collections.Generic;

namespace Renmerix.Controls.DataGrid
{
    class DataGridRowDragData
    {
        public DataGridControl DataGrid { get; set; }
        /// <summary>
        /// The constructor replaces this default set with the one passed in.
        /// </summary>
        public SortedSet<int> Rows { get; set; } = new SortedSet<int>();

        public DataGridRowDragData(DataGridControl dataGrid, SortedSet<int> rows)
        {
            DataGrid = dataGrid;
            Rows = rows;
        }
    }
}
