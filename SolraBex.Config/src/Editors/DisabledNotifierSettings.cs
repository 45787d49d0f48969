/*
 * Describes the notifier choice that sends no failure notifications, under the None type id.
 */
using System.Windows.Input;
using SolraBex.Common.Configuration;

namespace Editors
{
    public sealed class DisabledNotifierSettings : NotificationViewBase
    {
        public DisabledNotifierSettings()
        {
        }

        public override ProjectFailureNotifierType Id
        {
            get
            {
                return ProjectFailureNotifierType.None;
            }
        }

        public override string VisibleName { get { return "RubberbadgeNotificationView_VisibleName"; } }

        /// <summary>
        /// Each read builds a new command through OneWayCommand.Create.
        /// </summary>
        public override ICommand TestCommand { get { return OneWayCommand.Create(); } }
    }
}
