/*
 * View model for configuring and testing the webhook failure notifier. URL, template and escaping
 * mode read and write straight through to WebhookConfig on the current config. Only the
 * edit/preview toggle, the testing flag and the selected template text are held here.
 * RenderedTemplate is recomputed on every read through the notifier factory against the sample
 * digest, which is why setters affecting it raise its notification. TestWebhook sends a real
 * notification built from that same sample digest.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services.Notifiers;
using SolraBex.Config.Annotations;
using SolraBex.Config.View.Services;
using Renmerix;
using Renmerix.CSContracts.Util;

namespace SolraBex.Config.Viewmodel.Notifiers
{
    // ViewModel class for WebhookNotifier, this get the following behaviors:
    // Template: the template that the user has defined; this is saved in the config
    // RenderedTemplate: the template rendered with the sample notification; this is the way the webhook will be
    //                   rendered if used
    public class WebhookNotifierVm : ProjectFailureNotifierVm
    {
        private readonly ConfigVm _config;
        private readonly FailureNotifierFactory _notifierFactory;
        private readonly IUiNotificationService _notificationService;

        /// <summary>
        /// Order matters: MatchingMode falls back to the first entry, JSON, when the stored
        /// escaping is not in this list.
        /// </summary>
        public TemplateEscapingVm[] AvailableEscapingModes { get; } = new TemplateEscapingVm[]
        {
            new TemplateEscapingVm(TemplateEscaping.Json, "JSON"),
            new TemplateEscapingVm(TemplateEscaping.XML, "XML"),
            new TemplateEscapingVm(TemplateEscaping.None, "None"),
        };

        public override ProjectFailureNotifierType Id => ProjectFailureNotifierType.Webhook;
        public override string VisibleName => "Send webhook";

        public override ICommand TestCommand { get; }

        public ICommand InsertTokenCommand { get; }

        public bool IsTestingNow
        {
            get { return _isTestingNow; }
            set
            {
                if (value == _isTestingNow) return;
                _isTestingNow = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns the entry whose Escaping equals the argument, otherwise the first listed mode.
        /// </summary>
        private TemplateEscapingVm MatchingMode(TemplateEscaping escaping)
        {
            return AvailableEscapingModes.FirstOrDefault(m => m.Escaping == escaping) ??
                   AvailableEscapingModes.FirstOrDefault();
        }
public string Template
        {
            get
            {
                return _config.Current.WebhookConfig.NotificationTemplate;
            }
            set
            {
                if (value == _config.Current.WebhookConfig.NotificationTemplate) return;
                _config.Current.WebhookConfig.NotificationTemplate = value;
                // RenderedTemplate depends on the stored template, so its binding is told to read
                // it again.
                OnPropertyChanged(nameof(RenderedTemplate));
                OnPropertyChanged();
            }
        }

        public string RenderedTemplate 
        {
            get 
            { 
                // Computed on every read rather than cached; it renders the template held in
                // config, the same value the Template getter returns.
                return _notifierFactory.GetNotifier(ProjectFailureNotifierType.Webhook).RenderTemplate(_config.Current.WebhookConfig.NotificationTemplate, GetSampleNotificationDigest());
            }
        }

        public TemplateEscapingVm SelectedEscapingMode
        {
            get 
            {
                return MatchingMode(_config.Current.WebhookConfig.Escaping);
            }
            set
            {
                // A null selection never equals the stored mode, so it always writes Json and
                // raises both notifications, even when Json was already stored.
                if (Equals(_config.Current.WebhookConfig.Escaping, value?.Escaping)) return;
                _config.Current.WebhookConfig.Escaping = value?.Escaping ?? TemplateEscaping.Json;
                OnPropertyChanged();
                OnPropertyChanged(nameof(RenderedTemplate));
            }
        }

        public string WebhookUrl
        {
            get { return _config.Current.WebhookConfig.WebhookUrl; }
            set
            {
                if (Equals(_config.Current.WebhookConfig.WebhookUrl, value)) return;
                _config.Current.WebhookConfig.WebhookUrl = value;
                OnPropertyChanged();
            }
        }

        private bool _isEditMode;

        /// <summary>
        /// IsEditMode and IsPreviewMode are two opposite views of the single _isEditMode field, so
        /// each setter notifies both to keep their bindings consistent.
        /// </summary>
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                if (value == _isEditMode) return;
                _isEditMode = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsPreviewMode));
            }
        }

        public bool IsPreviewMode
        {
            get { return !_isEditMode; }
            set
            {
                // value equal to !_isEditMode means preview is already in the requested state.
                if (value == !_isEditMode) return;
                _isEditMode = !value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsEditMode));
            }
        }

        public WebhookNotifierVm(
            ConfigVm config,
            FailureNotifierFactory notifierFactory,
            IUiNotificationService notificationService)
        {
            _config = config;
            _notifierFactory = notifierFactory;
            _notificationService = notificationService;
            InsertTokenCommand = new RelayCommand(_ => true, InsertToken);
            // The test can run only while no earlier test is still in progress.
            TestCommand = new RelayCommand(_ => !IsTestingNow, TestWebhook);
        }

        /// <summary>
        /// Every exception is caught inside, because an async void method gives no task on which a
        /// caller could see a failure.
        /// </summary>
        private async void TestWebhook(object obj)
        {
            IsTestingNow = true;
            try
            {
                // The one-minute token bounds the send; if it expires, the cancellation exception
                // goes through the general catch and is shown as an error.
                using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(1));
                var sender = _notifierFactory.GetNotifier(ProjectFailureNotifierType.Webhook);
                await sender.Notify(GetSampleNotificationDigest(), cts.Token);
                await _notificationService.ShowNotification("Notification sent");
            }
            catch (Exception e1)
            {
                e1 = e1.FlattenException();
                await _notificationService.ShowError(e1.Message);
            }
            finally
            {
                // Cleared in finally, so the test command is available again after both success
                // and failure.
                IsTestingNow = false;
            }
        }

        private string _templateSelectedText;
        private bool _isTestingNow;

        public string TemplateSelectedText
        {
            get { return _templateSelectedText; }
            set
            {
                if (value == _templateSelectedText) return;
                _templateSelectedText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only a NotificationToken argument has any effect, and anything else, including null, is
        /// ignored. The token's id replaces TemplateSelectedText and raises its change
        /// notification.
        /// </summary>
        private void InsertToken(object tok)
        {
            if (tok is NotificationToken nt)
            {
                TemplateSelectedText = NotificationDigest.GetTokenId(nt);
            }
        }
    }
    
}
