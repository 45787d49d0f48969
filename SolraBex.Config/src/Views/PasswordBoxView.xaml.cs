namespace Views;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SolraBex.Config.Viewmodel.Notifiers;

public sealed partial class PasswordBoxView : UserControl
{
    public PasswordBoxView()
    {
        InitializeComponent();
        Loaded += Page_Loaded;
    }

    EmailNotifierVm ViewModel => base.DataContext as EmailNotifierVm;
    void Page_Loaded(object s, RoutedEventArgs e)
    {
        // A weak event subscription, so this view does not keep the credentials object alive. The
        // handler is removed first, so loading again does not add a second one.
        PropertyChangedEventManager.RemoveHandler(ViewModel.Credentials, Credentials_PropertyChanged, nameof(EmailCredentialHelper.Password));
        PropertyChangedEventManager.AddHandler(ViewModel.Credentials, Credentials_PropertyChanged, nameof(EmailCredentialHelper.Password));
        // Pushes the current password into the box once, since PasswordBox.Password cannot be
        // bound.
        Credentials_PropertyChanged(null, null);
    }

    private void Credentials_PropertyChanged(object s, PropertyChangedEventArgs e)
    {
        // Writes only on a difference; each write raises PasswordChanged, which writes back to the
        // credentials.
        if (!string.Equals(PasswordInput.Password, ViewModel.Credentials.Password))
        {
            PasswordInput.Password = ViewModel.Credentials.Password;
        }
    }

    private void PasswordBox_PasswordChanged(object s, RoutedEventArgs e)
    {
        ViewModel.Credentials.Password = PasswordInput.Password;
    }
}
