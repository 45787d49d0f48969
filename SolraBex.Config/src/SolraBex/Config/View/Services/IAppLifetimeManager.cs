/*
 * Declares one contract, Exit, with no arguments or result.
 */
namespace SolraBex.Config.View.Services {
	public interface IAppLifetimeManager {
		void Exit();
	}
}
