/*
 * Base contract for failure notifiers: each reports its type, fills a template from a digest and
 * sends a notification, which callers may cancel by token.
 */
using SolraBex.Common.Configuration;

namespace SolraBex.Common.Services.Notifiers
{
    public abstract class FailureNotifier
    {
        protected FailureNotifier() { }
        public abstract ProjectFailureNotifierType NotifierType { get; }
        public abstract string RenderTemplate(string template, NotificationDigest digest);
        public abstract Task Notify(NotificationDigest digest, CancellationToken token);
    }
}
