// Stand-in for the outside Renmerix.DataDrivers repositories, shared memory and bootstrap: a plain
// stand-in for the engine's data drivers that lets the project's code run.
using System.IO;
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.MutableStateProvider;
using Renmerix.CSContracts.MutableStates;
using Renmerix.CSContracts.ServerLink;
using Renmerix.DataDrivers.RenmerixServer;

namespace Renmerix.DataDrivers
{
    public static partial class DataDriversBootstrap
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize()
        {
            IsInitialized = true;
        }
    }
}

namespace Renmerix.DataDrivers.Tableau
{
    public static partial class TableauExportDriver
    {
        public static string LogsFolder { get; set; }
    }
}

namespace Renmerix.DataDrivers.RepositoryProviders
{
    public abstract partial class RepositoryProviderBase
    {
        public abstract string Identity { get; }

        public abstract MutableStateProviderBase GetMutableStateProvider();

        public abstract DataConnectorCollection GetDataConnectorCollectionDirect(string? password, CancellationToken token);
    }

    public partial class FileRepositoryProvider : RepositoryProviderBase
    {
        private readonly string folder;

        public FileRepositoryProvider(string folder)
        {
            this.folder = folder;
        }

        public override string Identity => Path.GetFullPath(folder);

        public override MutableStateProviderBase GetMutableStateProvider()
        {
            return GetLocalMutableStateProvider();
        }

        public MutableStateProviderBase GetLocalMutableStateProvider()
        {
            return DetachedMutableStateProvider.New();
        }

        public override DataConnectorCollection GetDataConnectorCollectionDirect(string? password, CancellationToken token)
        {
            return new DataConnectorCollection();
        }
    }

    public partial class ServerRepositoryProvider : RepositoryProviderBase
    {
        private readonly ServerSpaceIdentifier spaceId;
        private readonly IServerConnectionProvider provider;

        public ServerRepositoryProvider(ServerSpaceIdentifier spaceId, IServerConnectionProvider provider)
        {
            this.spaceId = spaceId;
            this.provider = provider;
        }

        public override string Identity => $"{spaceId.Url}/{spaceId.Space}";

        public override MutableStateProviderBase GetMutableStateProvider()
        {
            return DetachedMutableStateProvider.New();
        }

        public override DataConnectorCollection GetDataConnectorCollectionDirect(string? password, CancellationToken token)
        {
            provider.GetOrOpenConnectionAsync(spaceId, token).GetAwaiter().GetResult();
            return new DataConnectorCollection();
        }
    }
}

namespace Renmerix.DataDrivers.SharedMemory
{
    public partial class LocalSharedMemoryService : ISharedMemoryShim
    {
        public LocalSharedMemoryService(MutableStateProviderBase stateProvider)
        {
            StateProvider = stateProvider;
        }

        public MutableStateProviderBase StateProvider { get; }
    }

    public partial class RemoteSharedMemoryService : ISharedMemoryShim
    {
        public RemoteSharedMemoryService(ServerSpaceConnectionFactory factory)
        {
            Factory = factory;
        }

        public ServerSpaceConnectionFactory Factory { get; }
    }

    public sealed partial class NoSharedMemory : ISharedMemoryShim
    {
        public static NoSharedMemory Instance { get; } = new NoSharedMemory();
    }
}
