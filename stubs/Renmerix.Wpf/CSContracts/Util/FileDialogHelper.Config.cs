// Stand-in for the outside Renmerix.CSContracts.Util.FileDialogHelper (file and folder dialogs): the open-file dialog the configuration program calls, shown with the Microsoft.Win32 dialog.
using Microsoft.Win32;
using System.IO;
using System.Windows;

namespace Renmerix.CSContracts.Util
{
    public static partial class FileDialogHelper
    {
        /// <summary>
        /// Lets the user pick one file; null when cancelled.
        /// </summary>
        public static string ShowOpenFileDialog(string title, string defaultExt, string filter, string initialDirectory, bool checkFileExists, Window owner)
        {
            var dialog = new OpenFileDialog
            {
                Title = title ?? string.Empty,
                DefaultExt = defaultExt ?? string.Empty,
                Filter = filter ?? string.Empty,
                CheckFileExists = checkFileExists
            };
            if (!string.IsNullOrEmpty(initialDirectory) && Directory.Exists(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }
            return dialog.ShowDialog(owner) == true ? dialog.FileName : null;
        }
    }
}
