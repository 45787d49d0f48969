/*
 * Picks a failure notifier by configured type from the injected set, using the notifier registered
 * for type None whenever the requested type has no entry.
 */
using SolraBex.Common.Configuration;

namespace SolraBex.Common.Services.Notifiers
{
    public class FailureNotifierFactory
    {
        private readonly Dictionary<ProjectFailureNotifierType, FailureNotifier> notifiersByType;
        private readonly FailureNotifier dummyNotifier;

        public FailureNotifierFactory(IEnumerable<FailureNotifier> notifiers)
        {
            notifiersByType = notifiers.ToDictionary(n => n.NotifierType, n => n);
            // Construction throws if two notifiers share a type, since ToDictionary rejects
            // duplicate keys, or if none reports None, since the indexer throws
            // KeyNotFoundException.
            dummyNotifier = notifiersByType[ProjectFailureNotifierType.None];
        }

        public FailureNotifier GetNotifier(ProjectFailureNotifierType notifierType)
        {
            return notifiersByType.TryGetValue(notifierType, out var notifier) ? notifier : dummyNotifier;
        }
    }
}
