/*
 * The failure notifier option that does nothing, with RelayCommand.Disabled as its test command.
 */
using System.Windows.Input;
using SolraBex.Common.Configuration;

namespace SolraBex.Config.Viewmodel.Notifiers
{
    public class NoNotifierVm : ProjectFailureNotifierVm
    {
        public override ProjectFailureNotifierType Id => ProjectFailureNotifierType.None;
        public override string VisibleName => "Do nothing";
        public override ICommand TestCommand => RelayCommand.Disabled;
    }
}
