/*
 * Backs the webhook notifier panel, reading and writing the URL, message template and escaping
 * mode directly on the current settings' WebhookConfig. The preview, RenderedTemplate, is rendered
 * afresh by the factory's webhook notifier whenever it is read, so each setter that affects output
 * also notifies it. The test command sends sample data through that same notifier and reports the
 * outcome in a dialog, while IsTestingNow gates the command during a send. The token command only
 * publishes the chosen token's id through TemplateSelectedText.
 */
namespace Views;

using SolraBex.Common.Configuration;
using SolraBex.Common.Services.Notifiers;
using Renmerix.CSContracts.Util;

using System;
using System.Threading;
using System.Windows.Input;

/// <summary>
/// Represents the data context for the webhook notifier panel.
/// </summary>
public sealed partial class WebhookNotifierViewModel : FailureNotifierViewModelBase
{
    readonly AppSettingsStore _settingsStore;
    readonly FailureNotifierFactory _notifierFactory;
    readonly DialogService _dialogService;
    readonly ICommand _testCommand;
    readonly ICommand _insertTokenCommand;
    /// <summary>
    /// Pairs each TemplateEscaping value with the caption shown for it; SelectedEscapingMode looks
    /// up the entry for the stored value.
    /// </summary>
    readonly EscapeOption[] _templateEscapingModes = [
        new EscapeOption(TemplateEscaping.Off, "rw.uielm.None"),
        new EscapeOption(TemplateEscaping.JsonEncode, "JSON Encode"),
        new EscapeOption(TemplateEscaping.UrlEncode, "cm.form.cm.noise.class.urlEncoding")];
    bool _isInEditMode;
    string templateSelectedText;
    bool _testing;

    public WebhookNotifierViewModel(AppSettingsStore settingsStore, FailureNotifierFactory notifierFactory, DialogService dialogService)
    {
        _settingsStore = settingsStore;
        _notifierFactory = notifierFactory;
        _dialogService = dialogService;

        _insertTokenCommand = new RelayCommand(
            _ => true,
            InsertToken);

        _testCommand = new RelayCommand(
            CanExecuteTestCommand,
            Test);
    }

    public override ProjectFailureNotifierType Id => ProjectFailureNotifierType.Webhook;
    public override string VisibleName => "Webhook";
    public override ICommand TestCommand => _testCommand;
    public ICommand InsertTokenCommand => _insertTokenCommand;
    public EscapeOption[] AvailableEscapingModes => _templateEscapingModes;
    public bool IsTestingNow
    {
        get => _testing;
        set
        {
            if (value == _testing)
            {
                return;
            }
            _testing = value;
            NotifyOfPropertyChange(nameof(IsTestingNow));
        }
    }

    public string Template
    {
        get => _settingsStore.Current.WebhookConfig.NotificationTemplate;
        set
        {
            if (value == _settingsStore.Current.WebhookConfig.NotificationTemplate)
            {
                return;
            }
            _settingsStore.Current.WebhookConfig.NotificationTemplate = value;
            NotifyOfPropertyChange(nameof(RenderedTemplate));
            NotifyOfPropertyChange(nameof(Template));
        }
    }

    public string RenderedTemplate
    {
        // Not cached: each read renders the stored template against fresh sample data.
        get => _notifierFactory.GetNotifier(ProjectFailureNotifierType.Webhook).RenderTemplate(_settingsStore.Current.WebhookConfig.NotificationTemplate, CreateSampleData());
    }

    public EscapeOption SelectedEscapingMode
    {
        get => FindEscapingMode(_settingsStore.Current.WebhookConfig.Escaping);
        set
        {
            // A null option compares its null escaping against the stored value and is stored as
            // Off.
            if (Equals(_settingsStore.Current.WebhookConfig.Escaping, value?.GetEscaping()))
            {
                return;
            }
            _settingsStore.Current.WebhookConfig.Escaping = value?.GetEscaping() ?? TemplateEscaping.Off;
            NotifyOfPropertyChange(nameof(SelectedEscapingMode));
            NotifyOfPropertyChange(nameof(RenderedTemplate));
        }
    }

    public string WebhookUrl
    {
        get => _settingsStore.Current.WebhookConfig.WebhookUrl;
        set
        {
            if (Equals(_settingsStore.Current.WebhookConfig.WebhookUrl, value))
            {
                return;
            }
            _settingsStore.Current.WebhookConfig.WebhookUrl = value;
            NotifyOfPropertyChange(nameof(WebhookUrl));
        }
    }

    /// <summary>
    /// IsEditMode and IsPreviewMode are two views of one flag, so each setter raises change
    /// notification for both.
    /// </summary>
    public bool IsEditMode
    {
        get => _isInEditMode;
        set
        {
            if (value == _isInEditMode)
            {
                return;
            }
            _isInEditMode = value;
            NotifyOfPropertyChange(nameof(IsEditMode));
            NotifyOfPropertyChange(nameof(IsPreviewMode));
        }
    }

    public bool IsPreviewMode
    {
        get => !_isInEditMode;
        set
        {
            if (value == !_isInEditMode)
            {
                return;
            }
            _isInEditMode = !value;
            NotifyOfPropertyChange(nameof(IsPreviewMode));
            NotifyOfPropertyChange(nameof(IsEditMode));
        }
    }

    /// <summary>
    /// Because this is async void, its try/catch is where failures end; an exception from the send
    /// or the success dialog is flattened and shown as an error dialog.
    /// </summary>
    async void Test(object _)
    {
        IsTestingNow = true;

        try
        {
            // The send is cancelled after one minute, and a resulting cancellation exception
            // reaches the same error dialog.
            using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(1));
            await _notifierFactory
                .GetNotifier(ProjectFailureNotifierType.Webhook)
                .Notify(CreateSampleData(), cts.Token);
            await _dialogService.Alert("TestSent");

        }
        catch (Exception ex)
        {
            await _dialogService.AlertError(HelperUtil.FlattenException(ex, null).Message);
        }
        finally
        {
            // Cleared in finally, so CanExecuteTestCommand allows another run after success,
            // failure or timeout.
            IsTestingNow = false;
        }
    }

    public string TemplateSelectedText
    {
        get => templateSelectedText;
        set
        {
            if (value == templateSelectedText)
            {
                return;
            }
            templateSelectedText = value;
            NotifyOfPropertyChange(nameof(TemplateSelectedText));
        }
    }

    void InsertToken(object parameter)
    {
        // Ignores any parameter that is not a NotificationToken, null included.
        if (parameter is not NotificationToken token)
        {
            return;
        }

        // Sets only the selected-text property; the template itself is not changed here.
        TemplateSelectedText = NotificationDigest.GetTokenId(token);
    }

    bool CanExecuteTestCommand(object _) => !IsTestingNow;
}
