/*
 * Base class for the notifier choices shown in configuration. Each subclass supplies an Id, a
 * display name and a test command. Subclasses can also build a fixed sample digest to preview or
 * send.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services.Notifiers;
using SolraBex.Config.Annotations;
using Renmerix.CSContracts.Errors;

namespace SolraBex.Config.Viewmodel.Notifiers
{
    public abstract class ProjectFailureNotifierVm : INotifyPropertyChanged
    {
        public abstract ProjectFailureNotifierType Id { get; }
        public abstract string VisibleName { get; }
        public abstract ICommand TestCommand { get; }

        /// <summary>
        /// Each call builds a new digest with one sample error, a hardcoded project path and a
        /// command line, so callers never share an instance.
        /// </summary>
        protected NotificationDigest GetSampleNotificationDigest()
        {
            var errors = new ErrorCollection();
            errors.Add("Project says: \"Some error!\"");
            return new NotificationDigest(
                errors,
                @"C:\Projects\sample.renmerix",
                @"C:\Projects\sample.renmerix /param:A=1");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
