/*
 * Holds the failure notifiers on offer and the active one, and keeps the active choice in step
 * with the ProjectFailureNotifier setting of the current config. The constructor copies the
 * notifiers into an array and requires at least one NoNotifierVm among them. It then selects the
 * notifier whose Id matches the saved setting, falling back to that NoNotifierVm.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SolraBex.Common.Configuration;
using SolraBex.Config.Annotations;

namespace SolraBex.Config.Viewmodel.Notifiers
{
    public class NotificationsManagerVm : INotifyPropertyChanged
    {
        private readonly ConfigVm _config;
        private ProjectFailureNotifierVm _activeNotifier;
        private readonly ProjectFailureNotifierVm _noNotifier;

        public ProjectFailureNotifierVm[] AvailableNotifications { get; }

        public ProjectFailureNotifierVm ActiveNotifier
        {
            get { return _activeNotifier; }
            set
            {
                if (Equals(value, _activeNotifier)) return;
                _activeNotifier = value;
                // A null selection stores None in the config while ActiveNotifier itself stays
                // null.
                _config.Current.ProjectFailureNotifier = value?.Id ?? ProjectFailureNotifierType.None;
                OnPropertyChanged();
            }
        }

        public NotificationsManagerVm(
            IEnumerable<ProjectFailureNotifierVm> availableNotifications,
            ConfigVm config)
        {
            _config = config;
            AvailableNotifications = availableNotifications.ToArray();
            // First throws InvalidOperationException when no NoNotifierVm is supplied, so
            // construction fails without one.
            _noNotifier = AvailableNotifications.OfType<NoNotifierVm>().First();
            // Assigning through the property also writes the resolved Id back to the config, e.g.
            // a saved type with no matching notifier becomes None.
            ActiveNotifier =
                AvailableNotifications.FirstOrDefault(n => n.Id == _config.Current.ProjectFailureNotifier) ??
                _noNotifier;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
