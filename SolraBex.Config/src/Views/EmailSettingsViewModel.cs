/*
 * Edits the SMTP part of the failure notifier settings and lets the user send a test message. Each
 * property reads and writes settingsStore.Current.EmailConfig directly, so changes land on the
 * live settings object, and raises a change notice only when the value really differs. The test
 * command runs the SMTP notifier obtained from the factory, reports the outcome through the dialog
 * service, and is allowed only while no test is running.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.Util;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services.Notifiers;

namespace Views;

/// <summary>
/// SMTP settings of the failure notifier editor. Every property reads and writes the e-mail
/// configuration of the current application settings; the test command sends a test notification.
/// </summary>
public sealed class EmailSettingsViewModel : FailureNotifierViewModelBase
{
    private readonly AppSettingsStore settingsStore;
    private readonly FailureNotifierFactory notifierFactory;
    private readonly DialogService dialogService;
    private readonly EmailCredentialsViewModel credentials;
    private bool isTestingNow;

    public EmailSettingsViewModel(
        AppSettingsStore settingsStore,
        IDesktopCredentialVault credentialVault,
        FailureNotifierFactory notifierFactory,
        DialogService dialogService
        )
    {
        this.settingsStore = settingsStore;
        this.notifierFactory = notifierFactory;
        this.dialogService = dialogService;
        // Credentials are kept in a separate view model backed by the credential vault and exposed
        // through Credentials.
        this.credentials = new(credentialVault);
        this.TestCommand = new RelayCommand(CanTest, Test);
    }

    public override ProjectFailureNotifierType Id => ProjectFailureNotifierType.Smtp;
    public override string VisibleName => "Smtp";

    public override ICommand TestCommand { get; }

    public EmailCredentialsViewModel Credentials => credentials;

    public bool IsTestingNow
    {
        get => isTestingNow;
        set
        {
            if (value == isTestingNow)
                return;

            isTestingNow = value;
            OnPropertyChanged(nameof(IsTestingNow));
        }
    }

    private async void Test(object parameter)
    {
        // Set before the first await, so CanTest returns false for the whole run and a second test
        // is not offered meanwhile.
        IsTestingNow = true;
        try
        {
            try
            {
                // The send is cancelled after one minute; the token source is disposed when this
                // inner block ends.
                using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(1));
                await notifierFactory.GetNotifier(ProjectFailureNotifierType.Smtp)
                    .Notify(CreateTestNotification(), cts.Token);
                await dialogService.ShowInfoAsync("Test message sent.");
            }
            catch (Exception ex)
            {
                // Any failure, including a cancellation from the timeout, is shown as the message
                // of the flattened exception instead of leaving this async void method.
                await dialogService.ShowErrorAsync(HelperUtil.FlattenException(ex, null).Message);
            }
        }
        finally
        {
            // Reset on both success and failure, so CanTest allows a new test afterwards.
            IsTestingNow = false;
        }
    }

    public string SmtpServer
    {
        get => settingsStore.Current.EmailConfig.SmtpServerAddress;
        set
        {
            // The static Equals also handles a null current address, so setting the same text, or
            // null over null, raises no notice.
            if (Equals(settingsStore.Current.EmailConfig.SmtpServerAddress, value))
                return;

            settingsStore.Current.EmailConfig.SmtpServerAddress = value;
            OnPropertyChanged(nameof(SmtpServer));
        }
    }

    public int SmtpPort
    {
        get => settingsStore.Current.EmailConfig.SmtpPort;
        set
        {
            // The int and bool properties follow the same pattern; Equals boxes both values and
            // compares them by value.
            if (Equals(settingsStore.Current.EmailConfig.SmtpPort, value))
                return;

            settingsStore.Current.EmailConfig.SmtpPort = value;
            OnPropertyChanged(nameof(SmtpPort));
        }
    }

    public bool UseSsl
    {
        get => settingsStore.Current.EmailConfig.UseSSL;
        set
        {
            if (Equals(settingsStore.Current.EmailConfig.UseSSL, value))
                return;

            settingsStore.Current.EmailConfig.UseSSL = value;
            OnPropertyChanged(nameof(UseSsl));
        }
    }

    public string SendTo
    {
        get => settingsStore.Current.EmailConfig.SendTo;
        set
        {
            if (Equals(settingsStore.Current.EmailConfig.SendTo, value))
                return;

            settingsStore.Current.EmailConfig.SendTo = value;
            OnPropertyChanged(nameof(SendTo));
        }
    }

    public string SubjectPrefix
    {
        get => settingsStore.Current.EmailConfig.SubjectPrefix;
        set
        {
            if (Equals(settingsStore.Current.EmailConfig.SubjectPrefix, value))
                return;

            settingsStore.Current.EmailConfig.SubjectPrefix = value;
            OnPropertyChanged(nameof(SubjectPrefix));
        }
    }

    private bool CanTest(object parameter)
    {
        return !IsTestingNow;
    }
}
