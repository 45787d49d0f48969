/*
 * Dispatches a run from common options and asynchronously returns a RunAsResult.
 */
using SolraBex.Common.RunOptions;

namespace SolraBex.Common.Services;

public interface IRunProjectAsyncService
{
    Task<RunAsResult> Dispatch(CommonRunOptions options);
}
