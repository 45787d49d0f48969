/*
 * Stands in when no failure notification is configured: it reports type None, returns templates
 * unchanged and completes Notify at once without sending anything.
 */
using SolraBex.Common.Configuration;

namespace SolraBex.Common.Services.Notifiers
{
    public class DummyNotifier : FailureNotifier
    {
        public DummyNotifier() { }
        public override ProjectFailureNotifierType NotifierType => ProjectFailureNotifierType.None;

        public override string RenderTemplate(string template, NotificationDigest digest)
        {
            return template;
        }

        public override Task Notify(NotificationDigest digest, CancellationToken token)
        {
            return Task.CompletedTask;
        }
    }
}
