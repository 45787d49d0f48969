using System;
using System.Windows;

namespace Renmerix
{
    /// <summary>
    /// Base of the library's modal dialogs: shows failures of the dialog's operations to the user.
    /// </summary>
    internal class Dialog : Window
    {
        public Dialog()
        {
            ShowInTaskbar = false;
            // Centred over the owner, or over the screen when the dialog has none.
            Loaded += (sender, e) => Renmerix.CSContracts.Util.WpfUtil.CenterOwner(this);
        }

        /// <summary>
        /// Shows the exception over this dialog, prefixed with the operation that failed if one
        /// is named.
        /// </summary>
        protected void HandleException(Exception ex, string operation)
        {
            MessageBoxHelper.ExceptionMessageBox(ex,
                string.IsNullOrEmpty(operation) ? null : "Can't " + operation + ":\r\n",
                this);
        }
    }
}
