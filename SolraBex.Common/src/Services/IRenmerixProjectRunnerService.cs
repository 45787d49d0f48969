/*
 * Runs a project from run options, returning an integer result asynchronously.
 */
using SolraBex.Common.RunOptions;

namespace SolraBex.Common.Services;

public interface IRenmerixProjectRunnerService
{
    Task<int> Run(RunProjectOptions options);
}
