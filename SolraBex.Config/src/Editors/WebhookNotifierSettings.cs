/*
 * Settings view model for the webhook failure notifier. The URL, template and escaping mode are
 * read from and written directly into the current webhook config of the settings repository. Each
 * setter skips unchanged values and raises change notifications. The template preview and the test
 * command both run the factory's webhook notifier on a sample digest. Edit and preview mode are
 * two views of one flag, and inserting a token publishes its id through TemplateSelectedText.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Renmerix.CSContracts.Util;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services.Notifiers;

namespace Editors
{
    public sealed partial class WebhookNotifierSettings : NotificationViewBase
    {
        private readonly ProjectSettingsRepo _settingsRepo;
        private readonly FailureNotifierFactory _failureNotifierFactory;
        private readonly DialogService _dialogService;
        private readonly ICommand _testCommand;
        private readonly ICommand _insertTokenCommand;
        private bool _isEditMode;
        private string _selectedToken;
        private bool _isTestingNow;

        /// <summary>
        /// Escaping choices offered to the user; SelectedEscapingMode maps the stored escaping back
        /// to one of these.
        /// </summary>
        private readonly EscapingModeItem[] _escapingModes = new EscapingModeItem[]
        {
            new EscapingModeItem(TemplateEscaping.None, ""),
            new EscapingModeItem(TemplateEscaping.Json, ""),
            new EscapingModeItem(TemplateEscaping.Url, "")
        };

        public WebhookNotifierSettings(ProjectSettingsRepo settingsRepo, FailureNotifierFactory failureNotifierFactory, DialogService dialogService)
        {
            _settingsRepo = settingsRepo;
            _failureNotifierFactory = failureNotifierFactory;
            _dialogService = dialogService;
            _insertTokenCommand = new OneWayCommand(_ => true, InsertToken);
            // CanTest blocks a second test while IsTestingNow is true.
            _testCommand = new OneWayCommand(CanTest, TestWebhook);
        }

        public override ProjectFailureNotifierType Id
        {
            get
            {
                return ProjectFailureNotifierType.Webhook;
            }
        }

        public override string VisibleName { get { return "CustomNotificationsView_VisibleName"; } }

        public override ICommand TestCommand { get { return _testCommand; } }

        public ICommand InsertTokenCommand { get { return _insertTokenCommand; } }

        public EscapingModeItem[] AvailableEscapingModes { get { return _escapingModes; } }

        public bool IsTestingNow
        {
            get
            {
                return _isTestingNow;
            }
            set
            {
                if (value == _isTestingNow)
                    return;

                _isTestingNow = value;
                NotifyPropertyChanged(nameof(IsTestingNow));
            }
        }

        public string Template
        {
            get
            {
                return _settingsRepo.Current.WebhookConfig.NotificationTemplate;
            }
            set
            {
                if (value == _settingsRepo.Current.WebhookConfig.NotificationTemplate)
                    return;

                _settingsRepo.Current.WebhookConfig.NotificationTemplate = value;
                // RenderedTemplate is derived from the template, so it is announced as changed
                // too.
                NotifyPropertyChanged(nameof(RenderedTemplate));
                NotifyPropertyChanged(nameof(Template));
            }
        }

        public string RenderedTemplate
        {
            get
            {
                // Rendered anew on each read from the stored template and a fresh sample digest;
                // no result is cached.
                return _failureNotifierFactory.GetNotifier(ProjectFailureNotifierType.Webhook)
                    .RenderTemplate(_settingsRepo.Current.WebhookConfig.NotificationTemplate, CreateSampleDigest());
            }
        }

        public EscapingModeItem SelectedEscapingMode
        {
            get
            {
                return FindEscapingMode(_settingsRepo.Current.WebhookConfig.Escaping);
            }
            set
            {
                if (Equals(_settingsRepo.Current.WebhookConfig.Escaping, value?.GetEscaping()))
                    return;

                // A null selection stores TemplateEscaping.None.
                _settingsRepo.Current.WebhookConfig.Escaping = value?.GetEscaping() ?? TemplateEscaping.None;
                NotifyPropertyChanged(nameof(SelectedEscapingMode));
                NotifyPropertyChanged(nameof(RenderedTemplate));
            }
        }

        public string WebhookUrl
        {
            get
            {
                return _settingsRepo.Current.WebhookConfig.WebhookUrl;
            }
            set
            {
                if (Equals(_settingsRepo.Current.WebhookConfig.WebhookUrl, value))
                    return;

                _settingsRepo.Current.WebhookConfig.WebhookUrl = value;
                NotifyPropertyChanged(nameof(WebhookUrl));
            }
        }

        public bool IsEditMode
        {
            get
            {
                return _isEditMode;
            }
            set
            {
                if (value == _isEditMode)
                    return;

                _isEditMode = value;
                // Both flags share _isEditMode, so each setter announces both properties.
                NotifyPropertyChanged(nameof(IsEditMode));
                NotifyPropertyChanged(nameof(IsPreviewMode));
            }
        }

        public bool IsPreviewMode
        {
            get
            {
                return !_isEditMode;
            }
            set
            {
                if (value == !_isEditMode)
                    return;

                // Example: setting IsPreviewMode to false stores _isEditMode as true and notifies
                // both IsPreviewMode and IsEditMode.
                _isEditMode = !value;
                NotifyPropertyChanged(nameof(IsPreviewMode));
                NotifyPropertyChanged(nameof(IsEditMode));
            }
        }

        private async void TestWebhook(object parameter)
        {
            // The flag is raised before any await and reset in finally, so it returns to false
            // after success or failure.
            IsTestingNow = true;
            try
            {
                try
                {
                    // The token cancels after one minute. Any exception from the send or from the
                    // success dialog is flattened and shown as an error.
                    using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(1));
                    await _failureNotifierFactory.GetNotifier(ProjectFailureNotifierType.Webhook)
                        .Notify(CreateSampleDigest(), cts.Token);
                    await _dialogService.ShowInfoAsync("");
                }
                catch (Exception ex)
                {
                    await _dialogService.ShowErrorAsync(HelperUtil.FlattenException(ex, null).Message);
                }
            }
            finally
            {
                IsTestingNow = false;
            }
        }

        public string TemplateSelectedText
        {
            get
            {
                return _selectedToken;
            }
            set
            {
                // Setting the same id twice raises no notification, so a listener must clear the
                // value to see a repeated token.
                if (value == _selectedToken)
                    return;

                _selectedToken = value;
                NotifyPropertyChanged(nameof(TemplateSelectedText));
            }
        }

        private void InsertToken(object parameter)
        {
            // Parameters that are not a NotificationToken are ignored.
            if (!(parameter is NotificationToken token))
                return;

            TemplateSelectedText = NotificationDigest.GetTokenId(token);
        }

        private bool CanTest(object parameter)
        {
            return !IsTestingNow;
        }
    }
}
