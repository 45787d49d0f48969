/*
 * Runs the grid's copy commands and sends text to the clipboard. Each CanCopy check guards its
 * Copy method, which returns at once when the check fails. The text is built by
 * DataGridExportHelper, and this class only places it on the clipboard. Around that, it sets the
 * wait cursor and, for columns, a progress window, and shows a localized error box on any
 * exception. Large column copies ask the user first, and the text is built on a worker task so the
 * UI stays responsive.
 */
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;
using Renmerix.Progress;
using SolraBex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Renmerix.Controls.DataGrid
{
    /// <summary>
    /// Only uses members of the DataGridControl passed in; it holds no state of its own.
    /// </summary>
    static class DataGridClipboardHelper
    {
        #region Cell

        /// <summary>
        /// Can copy the active cell?
        /// </summary>
        public static bool CanCopyCell(DataGridControl dataGrid)
        {
            return dataGrid.HasActiveCell;
        }

        /// <summary>
        /// GetActiveCellText returns null when there is no text callback or the active cell is out
        /// of range; in that case nothing is copied and no message is shown.
        /// </summary>
        public static void CopyCell(DataGridControl dataGrid)
        {
            try
            {
                var cellText = DataGridExportHelper.GetActiveCellText(dataGrid);
                if (cellText != null)
                {
                    cellText.CopyToClipboard();
                }
            }
            catch (Exception ex)
            {
                // Clears any wait cursor before the modal error box so the user does not see a
                // busy pointer behind it.
                Mouse.OverrideCursor = null;
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Can't copy. An error has occurred:\r\n{0}"), ex.Message), dataGrid);
            }
        }

        #endregion Cell

        #region Cell range / Columns

        /// <summary>
        /// Can copy the given cells (if any)?
        /// </summary>
        public static bool CanCopyColumns(DataGridControl dataGrid)
        {
            // Column copying needs the header conditions (active column inside the selection) and
            // at least one row.
            return CanCopyColumnHeaders(dataGrid) && dataGrid.RowCount > 0;
        }

        /// <summary>
        /// The selection is copied with ToList so later changes to the grid's selection do not
        /// affect the export.
        /// </summary>
        public static async void CopyColumns(DataGridControl dataGrid, bool withHeaders)
        {
            if (!CanCopyColumns(dataGrid))
            {
                return;
            }

            await CopyColumns(dataGrid, withHeaders, dataGrid.SelectedColumns.ToList());
        }

        public static async Task CopyColumns(DataGridControl dataGrid, bool withHeaders, List<int> columnIndexes)
        {
            if (CollectionUtil.IsListNullOrEmpty(columnIndexes))
            {
                return;
            }

            // The size is estimated as rows times columns. For example, 2000 rows with 50 selected
            // columns gives 100000, so the user is asked; answering No returns before any cursor
            // or window changes.
            if (
                dataGrid.RowCount * columnIndexes.Count >= 100000 &&
                !MessageBoxHelper.YesNoMessageBox(Localizer.Localize("Big amount of data, do you still want to copy it to Clipboard?"), dataGrid)
                )
            {
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ProgressManager.ShowProgressWindow(Localizer.Localize("Copying data"), null, Window.GetWindow(dataGrid));

                // The export reads every cell through the text callback on a thread-pool thread,
                // while the progress window and the clipboard call stay on the UI thread.
                string text = await Task.Run(() => DataGridExportHelper.ColumnsToString(dataGrid, columnIndexes, withHeaders));
                ProgressManager.HideProgressWindow();

                if (!string.IsNullOrEmpty(text))
                {
                    text.CopyToClipboard();
                }

                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                // The progress window may still be open if the export task threw, so it is closed
                // here too.
                ProgressManager.HideProgressWindow();
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Can't copy. An error has occurred:\r\n{0}"), ex.Message), dataGrid);
            }
        }

        #endregion Cell columns

        #region Column headers

        /// <summary>
        /// Can copy column headers?
        /// </summary>
        public static bool CanCopyColumnHeaders(DataGridControl dataGrid)
        {
            // The active column must be one of the selected columns, so a copy command matches the
            // column the user is on.
            return dataGrid.HasSelectedColumns && dataGrid.ActiveColumn > -1 && dataGrid.SelectedColumns.Contains(dataGrid.ActiveColumn);
        }

        /// <summary>
        /// Copy the selected column headers.
        /// </summary>
        public static void CopyColumnHeaders(DataGridControl dataGrid)
        {
            if (!CanCopyColumnHeaders(dataGrid))
            {
                return;
            }

            List<int> columnIndexes = dataGrid.SelectedColumns.ToList();
            if (CollectionUtil.IsListNullOrEmpty(columnIndexes))
            {
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Headers are joined with "\r\n", so each one pastes onto its own line.
                DataGridExportHelper.ColumnHeadersToString(dataGrid, columnIndexes).CopyToClipboard();

                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Can't copy. An error has occurred:\r\n{0}"), ex.Message), dataGrid);
            }
        }

        #endregion Column headers

        #region Row headers

        /// <summary>
        /// Can copy rows?
        /// </summary>
        public static bool CanCopyRows(DataGridControl dataGrid)
        {
            // When row selection is off, only a valid active row is required; when it is on, the
            // active row must also be in the selection.
            return dataGrid.ActiveRow > -1 && (!dataGrid.AllowRowSelection || (dataGrid.HasSelectedRows && dataGrid.SelectedRows.Contains(dataGrid.ActiveRow)));
        }

        /// <summary>
        /// Can copy row numbers?
        /// </summary>
        public static bool CanCopyRowNumbers(DataGridControl dataGrid)
        {
            // Same rule as CanCopyRows, and row headers must also be visible.
            return dataGrid.ShowRowHeaders && dataGrid.ActiveRow > -1 && (!dataGrid.AllowRowSelection || (dataGrid.HasSelectedRows && dataGrid.SelectedRows.Contains(dataGrid.ActiveRow)));
        }

        public static void CopyRows(DataGridControl dataGrid, bool withNumbers)
        {
            if (!CanCopyRows(dataGrid))
            {
                return;
            }

            try
            {
                // With row selection off, the copy covers only the active row.
                List<int> rowNumbers = dataGrid.AllowRowSelection ? dataGrid.SelectedRows.ToList() : new List<int> { dataGrid.ActiveRow };
                DataGridExportHelper.RowsToString(dataGrid, rowNumbers, withNumbers).CopyToClipboard();
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Can't copy. An error has occurred:\r\n{0}"), ex.Message), dataGrid);
            }
        }

        public static void CopyRowNumbers(DataGridControl dataGrid)
        {
            if (!CanCopyRowNumbers(dataGrid))
            {
                return;
            }

            // Taken from SelectedRows whatever AllowRowSelection is set to; if that set is empty,
            // nothing is copied.
            List<int> rowNumbers = dataGrid.SelectedRows.ToList();
            if (CollectionUtil.IsListNullOrEmpty(rowNumbers))
            {
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                DataGridExportHelper.RowNumbersToString(dataGrid, rowNumbers).CopyToClipboard();

                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Can't copy. An error has occurred:\r\n{0}"), ex.Message), dataGrid);
            }
        }

        #endregion Row headers
    }
}
