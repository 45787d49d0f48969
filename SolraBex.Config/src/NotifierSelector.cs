using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolraBex.Common.Configuration;
using Views;

/// <summary>
/// Notifier
/// </summary>
public sealed partial class NotifierSelector : INotifyPropertyChanged
{
    // The application
    private readonly AppSettingsStore m_application;

    // Available notifications
    private readonly INotification[] m_availableNotifications;

    // Active notifier
    private INotification m_activeNotifier;

    // Default notifier
    private readonly INotification m_defaultNotifier;


    // Ctor
    public NotifierSelector(IEnumerable<INotification> notifications, AppSettingsStore application)
    {
        m_application = application;

        // Copied into an array so the list is fixed at construction.
        m_availableNotifications = notifications.ToArray();

        // first entry is default
        m_defaultNotifier = AvailableNotifications.OfType<ConsoleNotification>().First();

        // not yet select, otherwise notifications not shown in UI
        ActiveNotifier = AvailableNotifications.FirstOrDefault(e => e.Id == m_application.Current.ProjectFailureNotifier) ?? m_defaultNotifier;
    }

    // Gets all notifications
    public INotification[] AvailableNotifications => m_availableNotifications;

    // Gets and sets the active notification
    public INotification ActiveNotifier
    {
        get => m_activeNotifier;
        set
        {
            // Setting the same notifier again neither writes the setting nor raises
            // PropertyChanged.
            if (Equals(value, m_activeNotifier))
            {
                return;
            }

            m_activeNotifier = value;

            // Reference the notifier
            m_application.Current.ProjectFailureNotifier = value?.Id ?? default(ProjectFailureNotifierType);

            // Notify
            OnPropertyChanged(nameof(ActiveNotifier));
        }
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
}
