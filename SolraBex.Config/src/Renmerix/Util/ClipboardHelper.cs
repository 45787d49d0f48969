using System.Runtime.InteropServices;
using System.Windows;

namespace Renmerix.Util
{
    /// <summary>
    /// Copies text to the Clipboard, telling the user when another process holds it.
    /// </summary>
    internal static class ClipboardHelper
    {
        public static void Copy(string text, DependencyObject owner)
        {
            try
            {
                Clipboard.SetText(text ?? string.Empty);
            }
            catch (ExternalException ex)
            {
                MessageBoxHelper.ErrorMessageBox("Can't copy to the Clipboard:\r\n" + ex.Message, owner);
            }
        }
    }
}
