/*
 * Supplies a repository's mutable state provider, its data connectors and a shared memory service,
 * each through its own call.
 */
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.MutableStateProvider;
using Renmerix.CSContracts.MutableStates;

namespace SolraBex.Common.Services;

public interface IRepositoryManager
{
    MutableStateProviderBase GetMutableStateProvider();

    DataConnectorCollection LoadDataConnectors();

    ISharedMemoryShim GetSharedMemoryService();
}
