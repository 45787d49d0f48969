using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Renmerix.CSContracts.Encryption;
using SolraBex.Common.Configuration;
using SolraBex.Common.IOC;
using SolraBex.Common.Services;
using SolraBex.Common.Services.Notifiers;
using SolraBex.Config.View.Services;
using SolraBex.Config.Viewmodel;
using SolraBex.Config.Viewmodel.Notifiers;

namespace Views
{
    /// <summary>
    /// The configuration program's window. It reads the configuration, builds the library's services
    /// around that one instance, and shows the options view models. It is also the view models' way
    /// to show messages and to end the program.
    /// </summary>
    public sealed partial class MainWindow : Window, IUiNotificationService, IAppLifetimeManager
    {
        public MainWindow()
        {
            InitializeComponent();

            // The configuration is registered before the services, because the vault is built from
            // it; every service and view model then works on this same instance.
            var configuration = new ProgramConfiguration().AddFromFileIfExists(PathService.ConfigPath);
            var services = new ServiceCollection();
            services.AddSingleton(configuration);
            services.AddSolraBexServices();
            var provider = services.BuildServiceProvider();

            var credentialVault = provider.GetRequiredService<IDesktopCredentialVault>();
            var notifierFactory = provider.GetRequiredService<FailureNotifierFactory>();
            var licensingService = provider.GetRequiredService<ILicensingService>();
            var config = new ConfigVm(configuration, credentialVault);

            var notifications = new NotificationsManagerVm(
                new ProjectFailureNotifierVm[]
                {
                    new NoNotifierVm(),
                    new EmailNotifierVm(config, credentialVault, notifierFactory, this),
                    new WebhookNotifierVm(config, notifierFactory, this),
                },
                config);
            var repository = new RepositoryManagerVm(config, credentialVault, provider.GetRequiredService<IServerLinkService>(), this);
            var license = new LicenseViewModel(config, this, licensingService);

            DataContext = new OptionsViewModel(notifications, config, this, licensingService, this, repository, license);
        }

        public Task ShowError(string errorText)
        {
            MessageBox.Show(this, errorText, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            return Task.CompletedTask;
        }

        public Task ShowNotification(string notification)
        {
            MessageBox.Show(this, notification, Title, MessageBoxButton.OK, MessageBoxImage.Information);
            return Task.CompletedTask;
        }

        public void Exit()
        {
            Close();
        }
    }
}
