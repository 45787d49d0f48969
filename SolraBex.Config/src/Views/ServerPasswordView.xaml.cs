using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SolraBex.Config.Viewmodel;

namespace Views
{
    /// <summary>
    /// Interaction logic for ServerPasswordView.xaml
    /// </summary>
    public sealed partial class ServerPasswordView : UserControl
    {
        public ServerPasswordView()
        {
            InitializeComponent();

            // Binding waits for Loaded, because the DataContext may not be set yet in the
            // constructor.
            Loaded += (_, _) =>
            {
                BindPasswordBox();
            };
        }

        private RepositoryManagerVm ViewModel() => DataContext as RepositoryManagerVm;

        private void BindPasswordBox()
        {
            // The weak event manager subscribes without holding the view model to this control;
            // only password changes are forwarded. The handler is removed first, so loading again
            // does not add a second one.
            PropertyChangedEventManager.RemoveHandler(
                ViewModel(), ViewModelPropertyChanged,
                nameof(RepositoryManagerVm.ServerSpacePassword));
            PropertyChangedEventManager.AddHandler(
                ViewModel(), ViewModelPropertyChanged,
                nameof(RepositoryManagerVm.ServerSpacePassword));

            // Initial DataContext may already carry a value.
            ViewModelPropertyChanged(null, null);
        }

        /// <summary>Password changed in the VM → update the box (if a real change).</summary>
        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The equality check stops a loop: setting the box raises PasswordChanged, which
            // writes back into the view model.
            if (!string.Equals(ServerPasswordBox.Password, ViewModel().ServerSpacePassword))
                ServerPasswordBox.Password = ViewModel().ServerSpacePassword;
        }

        /// <summary>Box changed → push into the VM.</summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModel().ServerSpacePassword = ServerPasswordBox.Password;
        }
    }
}
