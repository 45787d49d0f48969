/*
 * Declares two asynchronous calls, each taking one message string and returning a Task.
 */
using System.Threading.Tasks;

namespace SolraBex.Config.View.Services
{
	public interface IUiNotificationService
    {
        Task ShowError(string errorText);
        Task ShowNotification(string notification);
    }
}
