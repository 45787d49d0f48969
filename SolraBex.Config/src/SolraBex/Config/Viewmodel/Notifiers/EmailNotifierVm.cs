/*
 * Holds the email notifier's settings for the config screen and sends a test message through the
 * real email notifier. Server, port, SSL, recipient and subject prefix are read from and written
 * to _config.Current.EmailConfig, while the login goes through the EmailCredentialHelper, which
 * saves it to the credential vault on each edit. The test command stays unavailable while
 * IsTestingNow is true. A test builds the shared sample digest, sends it with a one-minute limit,
 * and reports either success or the error message through the UI notification service.
 */
using System;
using System.Net.Mime;
using System.Threading;
using System.Windows.Input;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services.Notifiers;
using SolraBex.Config.View.Services;
using Renmerix;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.Util;

namespace SolraBex.Config.Viewmodel.Notifiers
{
    /// <summary>
    /// Email notifier settings; server, port, SSL, recipient and subject prefix live in the config,
    /// the login in Credentials.
    /// </summary>
    public class EmailNotifierVm : ProjectFailureNotifierVm
    {
        private readonly ConfigVm _config;
        private readonly FailureNotifierFactory _notifierFactory;
        private readonly IUiNotificationService _notificationService;

        public override ProjectFailureNotifierType Id => ProjectFailureNotifierType.Email;
        public override string VisibleName => "Send email";

        public override ICommand TestCommand { get; }
        public EmailCredentialHelper Credentials { get; }

        public EmailNotifierVm(
            ConfigVm config,
            IDesktopCredentialVault credentialVault,
            FailureNotifierFactory notifierFactory,
            IUiNotificationService notificationService)
        {
            _config = config;
            _notifierFactory = notifierFactory;
            _notificationService = notificationService;
            // The login is kept apart from the config: these three fields are saved to the vault
            // as you type, while the other settings change only the config object.
            Credentials = new EmailCredentialHelper(credentialVault);
            // CanExecute reads IsTestingNow, so a second click cannot start a parallel send while
            // one is still running.
            TestCommand = new RelayCommand(_ => !IsTestingNow, TestEmailNotification);
        }

        private bool _isTestingNow;

        public bool IsTestingNow
        {
            get { return _isTestingNow; }
            set
            {
                // Returning early on an unchanged value avoids raising PropertyChanged, so
                // bindings are not told to refresh for nothing.
                if (value == _isTestingNow) return;
                _isTestingNow = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sends the sample digest through the real email notifier, capped at one minute. Unlike
        /// the repository test it does not call InvalidateRequerySuggested, so the button's enabled
        /// state refreshes only when WPF next requeries.
        /// </summary>
        private async void TestEmailNotification(object obj)
        {
            IsTestingNow = true;
            try
            {
                // The token cancels itself after one minute. The using declaration disposes it
                // when the try block ends, after both awaits have finished.
                using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(1));
                // The notifier is taken from the factory on each test rather than stored in a
                // field.
                var sender = _notifierFactory.GetNotifier(ProjectFailureNotifierType.Email);
                await sender.Notify(GetSampleNotificationDigest(), cts.Token);
                await _notificationService.ShowNotification("Notification sent");
            }
            catch (Exception e1)
            {
                // A timeout or a send failure lands here. The message of the flattened exception
                // is the text the user sees in the error dialog.
                e1 = e1.FlattenException();
                await _notificationService.ShowError(e1.Message);
            }
            finally
            {
                // Runs after both success and failure, so the command can become available again
                // whichever path the test took.
                IsTestingNow = false;
            }
        }

        public string SmtpServer
        {
            get { return _config.Current.EmailConfig.SmtpServerAddress; }
            set
            {
                // Each setter writes straight into the shared config without checking the value. A
                // port of 0 or an empty server, for example, is stored as it is.
                if (Equals(_config.Current.EmailConfig.SmtpServerAddress, value)) return;
                _config.Current.EmailConfig.SmtpServerAddress = value;
                OnPropertyChanged();
            }
        }

        public int SmtpPort
        {
            get { return _config.Current.EmailConfig.SmtpPort; }
            set
            {
                if (Equals(_config.Current.EmailConfig.SmtpPort, value)) return;
                _config.Current.EmailConfig.SmtpPort = value;
                OnPropertyChanged();
            }
        }

        public bool UseSsl
        {
            get { return _config.Current.EmailConfig.UseSSL; }
            set
            {
                if (Equals(_config.Current.EmailConfig.UseSSL, value)) return;
                _config.Current.EmailConfig.UseSSL = value;
                OnPropertyChanged();
            }
        }

        public string SendTo
        {
            get { return _config.Current.EmailConfig.SendTo; }
            set
            {
                if (Equals(_config.Current.EmailConfig.SendTo, value)) return;
                _config.Current.EmailConfig.SendTo = value;
                OnPropertyChanged();
            }
        }

        public string SubjectPrefix
        {
            get { return _config.Current.EmailConfig.SubjectPrefix; }
            set
            {
                if (Equals(_config.Current.EmailConfig.SubjectPrefix, value)) return;
                _config.Current.EmailConfig.SubjectPrefix = value;
                OnPropertyChanged();
            }
        }
    }
}
