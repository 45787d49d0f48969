using System.ComponentModel;
using SolraBex.Common.Services;
using SolraBex.Config.View.Services;
using SolraBex.Config.Viewmodel;
using SolraBex.Config.Viewmodel.Notifiers;

/// <summary>
/// Options
/// </summary>
public sealed partial class OptionsViewModel : INotifyPropertyChanged
{
    // The application settings
    private readonly ConfigVm m_application;

    // The dialog host
    private readonly IAppLifetimeManager m_dialogHost;

    // The licensing service
    private readonly ILicensingService m_licensingService;

    // The dialog service
    private readonly IUiNotificationService m_dialogService;

    // The notifications manager
    private readonly NotificationsManagerVm m_notificationsManager;

    // the repository manager
    private readonly RepositoryManagerVm m_repoManager;

    // License object
    private readonly LicenseViewModel m_license;

    // The command to be executed when the command is invoked
    private readonly System.Windows.Input.ICommand m_applyAndCloseCommand;

    /// <summary>
    /// Ctor
    /// </summary>
    public OptionsViewModel(NotificationsManagerVm notifier, ConfigVm application, IAppLifetimeManager dialogHost
                            , ILicensingService licensingService, IUiNotificationService dialogService
                            , RepositoryManagerVm repoManager, LicenseViewModel license)
    {
        m_application = application;
        m_dialogHost = dialogHost;
        m_licensingService = licensingService;
        m_dialogService = dialogService;
        m_notificationsManager = notifier;
        m_repoManager = repoManager;
        m_license = license;

        // The window closing command
        m_applyAndCloseCommand = new RelayCommand(CanApplyAndClose, ApplyAndCloseExecuted);
        CancelAndCloseCommand = new RelayCommand(CanCancelAndClose, CancelAndCloseExecuted);
    }

    /// <summary>
    /// NotificationsManager
    /// </summary>
    public NotificationsManagerVm NotificationsManager => m_notificationsManager;

    /// <summary>
    /// RepositoryManager
    /// </summary>
    public RepositoryManagerVm RepositoryManager => m_repoManager;

    /// <summary>
    /// License
    /// </summary>
    public LicenseViewModel License => m_license;

    /// <summary>
    /// ApplyAndCloseCommand
    /// </summary>
    public System.Windows.Input.ICommand ApplyAndCloseCommand => m_applyAndCloseCommand;

    /// <summary>
    /// CancelAndCloseCommand
    /// </summary>
    public System.Windows.Input.ICommand CancelAndCloseCommand { get; }

    /// <summary>
    /// ApplyAndCloseExecuted
    /// </summary>
    private async void ApplyAndCloseExecuted(object obj)
    {
        if (await m_application.SaveAsync())
        {
            var result = await m_licensingService.ValidateLicense();
            if (result.Item2)
            {
                m_dialogHost.Exit();
            }
            else
            {
                await m_dialogService.ShowError(result.Item1);
            }
        }
        else
        {
            await m_dialogService.ShowError("Failed to save the configuration.");
        }
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
}
