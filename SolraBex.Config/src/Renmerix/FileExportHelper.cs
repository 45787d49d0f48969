/*
 * Exports a dataset to a file the user picks, as delimited text, an Excel workbook, a Tableau
 * hyper file, a QVD file or a dset file. Each export method runs the same sequence. It checks the
 * dataset with CanExportDataset, asks for a path through a save dialog, shows the wait cursor
 * while that format's driver writes ds.ToFields to the path, then resets the cursor and shows the
 * completion dialog. Any exception is caught: the cursor is reset, the shared ExceptionCallback is
 * notified if one is set, and a localized error box shows the message. All work runs synchronously
 * on the calling thread, so the window stays busy until the driver returns.
 */
namespace Renmerix
{
    using Microsoft.FSharp.Collections;
    using Renmerix.CSContracts.Analysis;
    using Renmerix.CSContracts.Localization;
    using Renmerix.CSContracts.Util;
    using Renmerix.DataDrivers.Excel.Export;
    using Renmerix.DataDrivers.Hibc;
    using Renmerix.DataDrivers.Qvd;
    using Renmerix.DataDrivers.Tableau;
    using Renmerix.DataDrivers.Text;
    using Renmerix.FSContracts;
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using WpfMessageBox = System.Windows.MessageBox;

    /// <summary>
    /// Class is responsible for exporting data to files in various formats.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    internal static class FileExportHelper {
        /// <summary>
        /// Static, so one handler is shared by every export in the process; it runs before the
        /// error box appears, and leaving it null just skips that notification.
        /// </summary>
        public static Action<Exception> ExceptionCallback { get; set; }

        /// <summary>
        /// Gate used by all five table-name exports; it looks only at the name and the field list,
        /// not at any row content.
        /// </summary>
        public static bool CanExportDataset(IDataset ds, string tableName) {
            // Short-circuit order matters: ds is tested for null before FieldNames is read, so a
            // null dataset yields false instead of throwing.
            return !String.IsNullOrWhiteSpace(tableName) && ds != null && ds.FieldNames.Any();
        }

        /// <summary>
        /// Sends Data to a Text File
        /// </summary>
        public static void ExportToTextFile(IDataset ds, string tableName, Window owner) {
            // A failed check returns silently, with no dialog or message shown to the user.
            if(!CanExportDataset(ds, tableName)) return;
            try {
                // The suggested name is the sanitized table name plus the extension, e.g. table
                // "Sales" suggests "Sales.csv" when sanitizing leaves it unchanged.
                string filePath = FileDialogHelper.ShowSaveFileDialog(
                    Localizer.Localize("Send to text file"),
                    ".csv",
                    "CSV files (.csv)|*.csv|All files (*.*)|*.*",
                    ContractsUtil.SanitizeNameForFileSystem(tableName, ".csv") + ".csv",
                    true,
                    owner
                );
                // An empty path means the dialog was cancelled; this return happens before the
                // cursor is changed, so there is nothing to restore.
                if(String.IsNullOrEmpty(filePath))
                    return;
                // The wait cursor is set only after the dialog closes, so the dialog itself never
                // shows the busy cursor.
                Mouse.OverrideCursor = Cursors.Wait; 
                // Both the field conversion and the driver get CancellationToken.None, so this
                // export cannot be cancelled once it starts.
                DelimitedTextExportDriver.RunQuickExport(filePath, ds.ToFields(CancellationToken.None), CancellationToken.None);
                Mouse.OverrideCursor = null;
                //Send Export Complete Window
                ExportCompleteDialog.ShowExportCompleteDialog(filePath, String.Empty, String.Empty, owner);
            } catch(Exception exc) {
                // The exception may come from between setting and clearing the cursor, so it is
                // cleared here as well.
                Mouse.OverrideCursor = null;
                ExceptionCallback?.Invoke(exc);
                // Only exc.Message is inserted into the localized text; the exception type and
                // stack trace go no further than ExceptionCallback.
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Cannot send data to file. An error has occured:\r\n{0}"), exc.Message), owner);
            }
        }

        /// <summary>
        /// Creates Excel file from datatable
        /// </summary>
        public static void ExportExcelSpreadsheet(IDataset ds, string tableName, Window owner) {
            if(!CanExportDataset(ds, tableName)) return;
            try {
                string filePath = FileDialogHelper.ShowSaveFileDialog(
                    Localizer.Localize("Send to Excel spreadsheet"),
                    ".xlsx",
                    "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*",
                    ContractsUtil.SanitizeNameForFileSystem(tableName, ".xlsx") + ".xlsx",
                    true,
                    owner
                );
                if(String.IsNullOrEmpty(filePath))
                    return;

                Mouse.OverrideCursor = Cursors.Wait;
                // Same flow as the text export, with the Excel driver writing the xlsx file.
                ExcelExportDriver.RunQuickExport(filePath, ds.ToFields(CancellationToken.None), CancellationToken.None);
                Mouse.OverrideCursor = null;
                //Send Export Complete Window
                ExportCompleteDialog.ShowExportCompleteDialog(filePath, String.Empty, String.Empty, owner);
            } catch(Exception exc) {
                Mouse.OverrideCursor = null;
                ExceptionCallback?.Invoke(exc);
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Cannot send data to file. An error has occured:\r\n{0}"), exc.Message), owner);
            }
        }

        /// <summary>
        /// Creates Tableau file from datatable
        /// </summary>
        public static void ExportToTableau(IDataset ds, string tableName, Window owner) {
            if(!CanExportDataset(ds, tableName)) return;

            try {
                string filePath = FileDialogHelper.ShowSaveFileDialog(
                    Localizer.Localize("Send to Tableau file"),
                    ".hyper",
                    "Tableau Extract files (*.hyper)|*.hyper|All files (*.*)|*.*",
                    ContractsUtil.SanitizeNameForFileSystem(tableName, ".hyper") + ".hyper",
                    true,
                    owner
                );
                if(String.IsNullOrEmpty(filePath))
                    return;

                Mouse.OverrideCursor = Cursors.Wait;
                // Same flow again; the Tableau driver writes the hyper extract.
                TableauExportDriver.RunQuickExport(filePath, ds.ToFields(CancellationToken.None), CancellationToken.None);
                Mouse.OverrideCursor = null;
                //Send Export Complete Window
                ExportCompleteDialog.ShowExportCompleteDialog(filePath, String.Empty, String.Empty, owner);
            } catch(Exception exc) {
                Mouse.OverrideCursor = null;
                ExceptionCallback?.Invoke(exc);
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Cannot send data to file. An error has occured:\r\n{0}"), exc.Message), owner);
            }
        }

        /// <summary>
        /// Creates Qlik file from datatable
        /// </summary>
        public static void ExportToQlik(IDataset ds, string tableName, string projectPath, Window owner) {
            if(!CanExportDataset(ds, tableName)) return;
            try {
                string filePath = FileDialogHelper.ShowSaveFileDialog(
                    Localizer.Localize("Send to Qlik file"),
                    ".qvd",
                    "QVD files (*.qvd)|*.qvd|All files (*.*)|*.*",
                    ContractsUtil.SanitizeNameForFileSystem(tableName, ".qvd") + ".qvd",
                    true,
                    owner
                );
                if(String.IsNullOrEmpty(filePath))
                    return;

                Mouse.OverrideCursor = Cursors.Wait;
                // Unlike the other drivers, the QVD driver also receives the table name and
                // projectPath.
                QvdExportDriver.RunQuickExport(filePath, ds.ToFields(CancellationToken.None), tableName, projectPath, CancellationToken.None);
                Mouse.OverrideCursor = null;
                //Send Export Complete Window
                ExportCompleteDialog.ShowExportCompleteDialog(filePath, String.Empty, String.Empty, owner);
            } catch(Exception exc) {
                Mouse.OverrideCursor = null;
                ExceptionCallback?.Invoke(exc);
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Cannot send data to file. An error has occured:\r\n{0}"), exc.Message), owner);
            }
        }
        /// <summary>
        /// Used to export a table to .dset file.
        /// </summary>
        public static void ExportToDatasetFile(IDataset ds, AnalysisView analysisView, string tableName, Window owner) 
        {
            if (!CanExportDataset(ds, tableName)) return;
            try 
            {
                string filePath = FileDialogHelper.ShowSaveFileDialog(
                    Localizer.Localize("Send to Dataset file"),
                    ".dset",
                    "Dataset files (*.dset)|*.dset|All files (*.*)|*.*",
                    ContractsUtil.SanitizeNameForFileSystem(tableName, ".dset") + ".dset",
                    true,
                    owner
                );
                if(String.IsNullOrEmpty(filePath))
                    return;

                Mouse.OverrideCursor = Cursors.Wait;
                // A null analysisView is replaced by a new default AnalysisView, so the driver
                // always receives an instance.
                DatasetExportDriver.RunQuickExport(filePath, ds.ToFields(CancellationToken.None), analysisView ?? new AnalysisView(), CancellationToken.None);
                Mouse.OverrideCursor = null;
                //Send Export Complete Window
                ExportCompleteDialog.ShowExportCompleteDialog(filePath, String.Empty, String.Empty, owner);
            } catch(Exception exc) {
                Mouse.OverrideCursor = null;
                ExceptionCallback?.Invoke(exc);
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Cannot send data to file. An error has occured:\r\n{0}"), exc.Message));
            }
        }

        /// <summary>
        /// Needs no table name, only a non-null dataset with fields. filePath is just the name the
        /// dialog suggests. The result is the path actually written, or an empty string when the
        /// dataset is unusable, the dialog is cancelled or the export fails, so callers test for
        /// empty to detect success.
        /// </summary>
        public static string ExportToDatasetFileWithPath(IDataset ds, AnalysisView analysisView, string filePath, Window owner, CancellationToken? token = null) {
            if(ds == null || !ds.FieldNames.Any()) return String.Empty;
            try {
                // The parameter is overwritten with the dialog result, and the caller's suggestion
                // is passed to the dialog without sanitizing.
                filePath = FileDialogHelper.ShowSaveFileDialog(
                    Localizer.Localize("Save Dataset"),
                    ".dset",
                    "Dataset files (*.dset)|*.dset|All files (*.*)|*.*",
                    filePath,
                    true,
                    owner
                );
                if(String.IsNullOrEmpty(filePath))
                    return String.Empty;

                Mouse.OverrideCursor = Cursors.Wait;
                // The optional token reaches only the driver, with None when omitted; the field
                // conversion still runs with CancellationToken.None.
                DatasetExportDriver.RunQuickExport(filePath, ds.ToFields(CancellationToken.None), analysisView ?? new AnalysisView(), token ?? CancellationToken.None);
                Mouse.OverrideCursor = null;
                //Send Export Complete Window
                ExportCompleteDialog.ShowExportCompleteDialog(filePath, String.Empty, String.Empty, owner);
                // Reached only after the driver and the completion dialog call return without
                // throwing.
                return filePath;
            } catch(Exception exc) {
                Mouse.OverrideCursor = null;
                ExceptionCallback?.Invoke(exc);
                MessageBoxHelper.ErrorMessageBox(string.Format(Localizer.Localize("Cannot send data to file. An error has occured:\r\n{0}"), exc.Message));
                // Failures return an empty string, the same as cancellation, so callers cannot
                // tell the two apart from the result alone.
                return String.Empty;
            }
        }
    }
}
