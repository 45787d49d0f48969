/*
 * Resolves the project repository on first use: a server repository when a server space is linked,
 * otherwise a file repository. From that provider it hands out the mutable state provider, data
 * connectors and a shared-memory service. All three public methods build the provider lazily and
 * share it afterwards.
 */
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.FilePaths;
using Renmerix.CSContracts.Logging;
using Renmerix.CSContracts.MutableStateProvider;
using Renmerix.CSContracts.MutableStates;
using Renmerix.CSContracts.ServerLink;
using Renmerix.CSContracts.Util;
using Renmerix.DataDrivers.RenmerixServer;
using Renmerix.DataDrivers.RepositoryProviders;
using Renmerix.DataDrivers.SharedMemory;
using SolraBex.Common.Configuration;

namespace SolraBex.Common.Services
{
    public class RepositoryManager : IRepositoryManager
    {
        private readonly IServerLinkService serverLinkService;
        private readonly IDesktopCredentialVault credentialVault;
        private readonly ProgramConfiguration configuration;
        private RepositoryProviderBase repositoryProvider;

        public RepositoryManager(IServerLinkService serverLinkService, IDesktopCredentialVault credentialVault, ProgramConfiguration configuration)
        {
            this.serverLinkService = serverLinkService;
            this.credentialVault = credentialVault;
            this.configuration = configuration;
        }

        public MutableStateProviderBase GetMutableStateProvider()
        {
            if (repositoryProvider == null)
            {
                ConstructRepositoryProvider();
            }

            // Falls back to a detached provider if no repository provider exists or it returns
            // null.
            return repositoryProvider?.GetMutableStateProvider()
                   ?? DetachedMutableStateProvider.New();
        }

        public DataConnectorCollection LoadDataConnectors()
        {
            try
            {
                if (repositoryProvider == null)
                {
                    ConstructRepositoryProvider();
                }

                // The provider is checked again, so a construction that sets nothing yields an
                // empty collection rather than a null dereference.
                if (repositoryProvider == null)
                {
                    return new DataConnectorCollection();
                }

                // With a server link no password is passed. Otherwise the stored password for the
                // provider's identity is loaded from the credential vault.
                var serverPassword = configuration.UseServerLink
                    ? null
                    : credentialVault.LoadUserPassword(repositoryProvider.Identity);
                return repositoryProvider.GetDataConnectorCollectionDirect(serverPassword, System.Threading.CancellationToken.None);
            }
            catch (Exception exc)
            {
                // Errors are not thrown; they come back as a faulted collection carrying the
                // flattened message.
                return new FaultedDataConnectorCollection("Failed to load data connectors from server space: " + exc.FlattenException()?.Message);
            }
        }

        public ISharedMemoryShim GetSharedMemoryService()
        {
            if (repositoryProvider == null)
            {
                ConstructRepositoryProvider();
            }

            switch (repositoryProvider)
            {

                case ServerRepositoryProvider _:
                    {
                        // The server connection is not opened here; the factory opens or reuses it
                        // through ConstructServerConnection when the shared memory is used.
                        return new RemoteSharedMemoryService(new ServerSpaceConnectionFactory(ConstructServerConnection));
                    }

                case FileRepositoryProvider provider:
                    return new LocalSharedMemoryService(provider.GetLocalMutableStateProvider());

                default:
                    // Reached for any other provider type, including null.
                    return NoSharedMemory.Instance;
            }
        }

        private async Task<IServerConnection> ConstructServerConnection(System.Threading.CancellationToken token)
        {
            return await this.serverLinkService.ConnectionProvider.GetOrOpenConnectionAsync(this.serverLinkService.GetSpaceId(), token);
        }

        private void ConstructRepositoryProvider()
        {
            ServerSpaceIdentifier serverId = this.serverLinkService.GetSpaceId();
            if (!serverId.IsNone)
            {
                this.repositoryProvider = new ServerRepositoryProvider(serverId, this.serverLinkService.ConnectionProvider);
            }
            else
            {
                // A blank or whitespace path falls back to the default repository path.
                var localPath = string.IsNullOrWhiteSpace(configuration.FileRepositoryPath) ? PathService.DefaultRepoPath : configuration.FileRepositoryPath;
                this.repositoryProvider = new FileRepositoryProvider(localPath);
            }
        }
    }
}
