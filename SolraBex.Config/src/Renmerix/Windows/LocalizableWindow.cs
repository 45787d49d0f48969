using System.Windows;
using Renmerix.CSContracts.Localization;

namespace Renmerix.Windows
{
    /// <summary>
    /// Window whose texts are localized in the context of the window's type.
    /// </summary>
    internal class LocalizableWindow : Window
    {
        /// <summary>
        /// Localizes an (English language) string for this window.
        /// </summary>
        public string Localize(string text)
        {
            return Localizer.Localize(this, text);
        }
    }
}
