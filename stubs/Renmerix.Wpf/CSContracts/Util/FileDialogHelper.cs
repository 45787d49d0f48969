// Stand-in for the outside Renmerix.CSContracts.Util.FileDialogHelper (file and folder dialogs): called members only, shown with the Microsoft.Win32 dialogs.
using Microsoft.Win32;
using System.IO;

namespace Renmerix.CSContracts.Util
{
    public static partial class FileDialogHelper
    {
        /// <summary>
        /// Lets the user pick a folder, starting at <paramref name="initialPath"/>; null when cancelled.
        /// </summary>
        public static string ShowFolderBrowserDialog(string prompt, bool showNewFolderButton, string initialPath)
        {
            var dialog = new OpenFolderDialog
            {
                Title = prompt ?? string.Empty
            };
            if (!string.IsNullOrEmpty(initialPath) && Directory.Exists(initialPath))
            {
                dialog.InitialDirectory = initialPath;
            }
            return dialog.ShowDialog() == true ? dialog.FolderName : null;
        }
    }
}
