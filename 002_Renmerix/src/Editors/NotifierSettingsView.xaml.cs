using System.Windows.Controls;

namespace Editors
{
    /// <summary>
    /// Interaction logic for NotifierSettingsView.xaml
    /// </summary>
    public sealed partial class NotifierSettingsView : UserControl
    {
        /// <summary>
        /// View for choosing and editing the notifier settings; all of its layout is defined in
        /// XAML.
        /// </summary>
        public NotifierSettingsView()
        {
            InitializeComponent();
        }
    }
}
