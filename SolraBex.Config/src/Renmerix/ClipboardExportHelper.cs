/*
 * Puts text, grid cell and row values, column headers, dataset columns, bitmaps and formatted
 * objects on the clipboard through WinFormsUtil.CopyToClipboard. Each failure goes first to the
 * optional ExceptionCallback and then to a localized error box, so callers never see the
 * exception. The two large copy paths ask for confirmation at 100000 cells or more, show a wait
 * cursor and a progress window, and build the text on a pool thread before copying it. The Can*
 * methods check grid state so that a command can be enabled before its matching Copy* method runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;
using Renmerix.Controls.DataGrid;
using Renmerix.FSContracts;
using System.Windows;
using System.Collections.Generic;
using Renmerix.Progress;

namespace Renmerix
{
[ Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true) ]
internal static class ClipboardExportHelper
{
	/// <summary>
	/// Вызывается при возникновении исключения в процессе копирования,
	/// перед выводом сообщения об ошибке.
	/// </summary>
	public static Action<Exception> ExceptionCallback { get; set; }

	/// <summary>
	/// Скопировать строку в буфер обмена.
	/// </summary>
	public static void CopyToClipboard(string text)
	{
        // Exceptions from the clipboard call are caught here, so a caller only ever sees the
        // message box.
        try
        {
            WinFormsUtil.CopyToClipboard(text, 10, 10);
        }
        catch (Exception ex)
        {
            if (ExceptionCallback != null)
            {
                ExceptionCallback(ex);
            }
            MessageBoxHelper.ErrorMessageBox(
                String.Format(Localizer.Localize("Cannot copy value. An error has occured:\r\n{0}"), ex.Message)
            );
        }
	}

	/// <summary>
	/// Возвращает true, если можно выполнить команду копирования активной ячейки в буфер обмена.
	/// </summary>
	/// <returns>
	/// True если можно выполнить команду копирования активной ячейки в буфер обмена, иначе - false.
	/// </returns>
	public static bool CanCopyActiveDataGridCell(DataGridControl dataGrid)
	{
		// A value of -1 means there is no active row or column, so both must be zero or greater.
		return dataGrid.ActiveRow > -1 && dataGrid.ActiveColumn > -1;
	}

	/// <summary>
	/// Скопировать текст в активной ячейки грида в буфер обмена.
	/// </summary>
	public static void CopyActiveDataGridCell(DataGridControl dataGrid)
	{
		String value = dataGrid.GetActiveCellText();
		// A null text copies nothing, but an empty string is still sent to the clipboard.
		if (value != null)
		{
			CopyToClipboard(value);
		}
	}

	/// <summary>
	/// Скопировать текст активной строки грида в буфер обмена.
	/// </summary>
	public static void CopyActiveDataGridRow(DataGridControl dataGrid)
	{
		String[] values = dataGrid.GetActiveRowCellTexts();
		// Cell texts are joined with tabs so the row pastes into one spreadsheet row; for example
		// {"a","b"} gives "a\tb".
		if (!CollectionUtil.IsListNullOrEmpty(values))
		{
			CopyToClipboard(String.Join("\t", values));
		}
	}

	/// <summary>
	/// Возвращает true, если можно выполнить команду копирования значений колонок.
	/// </summary>
	/// <returns>
	/// True если можно выполнить команду копирования значений колонок, иначе - false.
	/// </returns>
	public static bool CanCopyDataGridColumnValues(DataGridControl dataGrid)
	{
	    // Unlike the header check, this one also needs at least one row, and the active column
	    // must be one of the selected columns.
	    return dataGrid.HasSelectedColumns &&
               dataGrid.RowCount > 0 &&
               dataGrid.ActiveColumn > -1 &&
               dataGrid.SelectedColumns.Contains(dataGrid.ActiveColumn);
    }

	/// <summary>
	/// Скопировать значения выделенных столбцов в буфер обмена.
	/// </summary>
	public static async void CopyDataGridColumnValues(IDataset ds, List<int> columnIndexes, Window owner)
    {
        // Returns without changing the cursor or showing progress when there is nothing to copy.
        if (ds == null || ds.Fields.Length == 0) return;
	    if (CollectionUtil.IsListNullOrEmpty(columnIndexes)) return;

	    // The threshold counts cells, not rows: 20000 rows by 5 columns is 100000 and asks the
	    // user, while 19999 by 5 does not.
	    if (ds.Length * columnIndexes.Count >= 100000)
	    {
	        if (!MessageBoxHelper.YesNoMessageBox(Localizer.Localize("Big amount of data, do you still want to copy it to Clipboard?"), owner))
	        {
	            return;
	        }
	    }

	    // The cursor and progress window are set before the try, and both the success and the
	    // catch paths undo them.
	    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        ProgressManager.ShowProgressWindow(Localizer.Localize("Copying data"), null, owner, 500);

        try
        {
            // The text is built off the calling thread; after the await, the code continues on the
            // captured context, so on a UI thread the clipboard call runs there.
            string text = await Task.Run(() => DatasetToString(ds, columnIndexes));
            ProgressManager.HideProgressWindow();
            // An empty result is not copied.
            if (!string.IsNullOrEmpty(text))
            {
                WinFormsUtil.CopyToClipboard(text, 10, 10);
            }
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        catch (Exception ex)
        {
            System.Windows.Input.Mouse.OverrideCursor = null;
            ProgressManager.HideProgressWindow();
            if (ExceptionCallback != null)
            {
                ExceptionCallback(ex);
            }
            MessageBoxHelper.ErrorMessageBox(
                String.Format(Localizer.Localize("Cannot copy value(s). An error has occured:\r\n{0}"), ex.Message),
                owner
            );
        }
    }

	/// <summary>
	/// Возвращает true, если можно выполнить команду копирования заголовков выделенных колонок
	/// в буфер обмена.
	/// </summary>
	/// <returns>
	/// True если можно выполнить команду, иначе - false.
	/// </returns>
	public static bool CanCopyDataGridColumnHeaders(DataGridControl dataGrid)
	{
		// Headers exist even when there are no rows, so the row count is not checked here.
		return dataGrid.HasSelectedColumns && dataGrid.ActiveColumn > -1 && dataGrid.SelectedColumns.Contains(dataGrid.ActiveColumn);
	}

	/// <summary>
	/// Скопировать названия столбцов в текущем выделении данных грида в буфер обмена.
	/// </summary>
	public static void CopyDataGridColumnHeaders(List<string> selectedColumnNames)
	{
		if (!CollectionUtil.IsListNullOrEmpty(selectedColumnNames))
		{
			// One header per line, for example "A\r\nB".
			CopyToClipboard(String.Join("\r\n", selectedColumnNames));
		}
	}

    /// <summary>
    /// Builds a header line of field names, then one line per row; with columns [2,0] and two rows
    /// the result is "C\tA\r\nc0\ta0\r\nc1\ta1".
    /// </summary>
    internal static String DatasetToString(IDataset ds, List<int> columnIndexes)
	{
		const String delimiter = "\t";
		StringBuilder sb = new StringBuilder();
		List<MetaColumn> metaColumns = new List<MetaColumn>();
		// The first pass writes the header and caches each column's MetaColumn, so that
		// metaColumns[j] matches columnIndexes[j] in the row loop.
		for (int j = 0; j <= columnIndexes.Count - 1; j++)
		{
			int fieldIndex = columnIndexes[j];
			MetaColumn metaColumn = ds.Fields[fieldIndex].MetaColumn;
			sb.Append(ds.Fields[fieldIndex].Name);
			// The delimiter goes only between columns, so no line ends with a tab.
			if (j < columnIndexes.Count - 1)
			{
				sb.Append(delimiter);
			}
			metaColumns.Add(metaColumn);
		}
		for (int i = 0; i <= ds.Length - 1; i++)
		{
			// Puts a line break before each row so that it follows the header or the previous row.
			if (sb.Length > 0)
			{
				sb.Append("\r\n");
			}
			for (int j = 0; j <= columnIndexes.Count - 1; j++)
			{
				int fieldIndex = columnIndexes[j];
				// Each value is formatted with its own column's format, taken from the cached
				// MetaColumn.
				String formattedText = ContractsUtil.GetCellText(ContractsUtil.GetCell(ds, fieldIndex, i), metaColumns[j].Format, null);
                // Tabs inside a value become four spaces so they do not shift the columns when
                // pasted.
                formattedText = formattedText.Replace("\t", "    "); 
				sb.Append(formattedText);
				if (j < columnIndexes.Count - 1)
				{
					sb.Append(delimiter);
				}
			}
		}
		return sb.ToString();
	}

	public static String CellsToString(IEnumerable<Cell> cells)
	{
		// A null or empty sequence gives an empty string, which CopyCells then does not copy.
		if (CollectionUtil.IsEnumerableNullOrEmpty(cells))
		{
			return String.Empty;
		}
		StringBuilder sb = new StringBuilder();
		foreach (var cell in cells)
		{
			if (sb.Length > 0)
			{
				sb.Append("\r\n");
			}
			// Each cell's ToString output goes on its own line.
			sb.Append(cell.ToString());
		}
		return sb.ToString();
	}

	public static async void CopyCells(IEnumerable<Cell> cells)
	{
		if (CollectionUtil.IsEnumerableNullOrEmpty(cells)) return;
		// Count() walks the whole sequence, and CellsToString walks it again later.
		if (cells.Count() >= 100000)
		{
			if (!MessageBoxHelper.YesNoMessageBox(Localizer.Localize("Big amount of data, do you still want to copy it to Clipboard?"), null))
			{
				return;
			}
		}

		System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        // There is no owner window here, so the progress window and the message boxes are shown
        // without one.
        ProgressManager.ShowProgressWindow(Localizer.Localize("Copying data"), null, null, 500);

		try
		{
			// The same off-thread build as for dataset columns, followed by the same empty check
			// before copying.
			String text = await Task.Run(() => CellsToString(cells));
            ProgressManager.HideProgressWindow();
            if (!String.IsNullOrEmpty(text))
			{
				WinFormsUtil.CopyToClipboard(text, 10, 10);
			}
			System.Windows.Input.Mouse.OverrideCursor = null;
		}
		catch (Exception ex)
		{
			System.Windows.Input.Mouse.OverrideCursor = null;
            ProgressManager.HideProgressWindow();
			if (ExceptionCallback != null)
			{
				ExceptionCallback(ex);
			}
			MessageBoxHelper.ErrorMessageBox(String.Format(Localizer.Localize("Cannot copy value(s). An error has occured:\r\n{0}"), ex.Message));
		}
	}

	/// <summary>
	/// Скопировать изображение в буфер обмена.
	/// </summary>
	public static void CopyBitmap(System.Drawing.Bitmap image)
	{
        try
        {
            // The bitmap goes through the same clipboard helper and the same error reporting as
            // text.
            WinFormsUtil.CopyToClipboard(image, 10, 10);
        }
        catch (Exception ex)
        {
            if (ExceptionCallback != null)
            {
                ExceptionCallback(ex);
            }
            MessageBoxHelper.ErrorMessageBox(
                String.Format(Localizer.Localize("Cannot copy image. An error has occured:\r\n{0}", ex.Message))
            );
        }
	}

	/// <summary>
	/// Скопировать объект в буфер обмена.
	/// </summary>
	public static void Copy(String format, Object data)
	{
        try
        {
            // The format names the clipboard format under which the data is stored.
            WinFormsUtil.CopyToClipboard(format, data, 10, 10);
        }
        catch (Exception ex)
        {
            if (ExceptionCallback != null)
            {
                ExceptionCallback(ex);
            }
            MessageBoxHelper.ErrorMessageBox(String.Format(Localizer.Localize("Cannot copy value. An error has occured:\r\n{0}", ex.Message)));
        }
	}
}
}
