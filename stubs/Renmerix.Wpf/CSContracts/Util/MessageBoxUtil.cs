// Stand-in for the outside Renmerix.CSContracts.Util.MessageBoxUtil (standard message boxes): called members only, shown with System.Windows.MessageBox.
using System.Windows;

namespace Renmerix.CSContracts.Util
{
    public static partial class MessageBoxUtil
    {
        public static void InformationMessageBox(string message, string title, Window owner)
        {
            Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information, owner);
        }

        public static void ErrorMessageBox(string message, string title, Window owner)
        {
            Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error, owner);
        }

        public static bool YesNoMessageBox(string message, string title, Window owner)
        {
            return Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, owner) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// True for Yes, false for No, null for Cancel.
        /// </summary>
        public static bool? YesNoCancelMessageBox(string message, string title, Window owner)
        {
            switch (Show(message, title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, owner))
            {
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.No:
                    return false;
                default:
                    return null;
            }
        }

        private static MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image, Window owner)
        {
            // Without a title the box is captioned like the owner window, or like the application's main window.
            string caption = title ?? owner?.Title ?? Application.Current?.MainWindow?.Title ?? string.Empty;
            return owner != null
                ? MessageBox.Show(owner, message, caption, buttons, image)
                : MessageBox.Show(message, caption, buttons, image);
        }
    }
}
