// Stand-in for the outside server link (Renmerix.CSContracts.ServerLink, Renmerix.DataDrivers.RenmerixServer):
// no Renmerix server can be had here, so opening a connection always fails with a message saying so.
using Renmerix.CSContracts;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.ServerLink;

namespace Renmerix.CSContracts.ServerLink
{
    public sealed partial class ServerSpaceIdentifier
    {
        private ServerSpaceIdentifier(string url, string space, string password)
        {
            Url = url;
            Space = space;
            Password = password;
        }

        public static ServerSpaceIdentifier None { get; } = new ServerSpaceIdentifier(null, null, null);

        public string Url { get; }

        public string Space { get; }

        public string Password { get; }

        public bool IsNone => ReferenceEquals(this, None);

        public static ServerSpaceIdentifier PerSpacePassword(string url, string space, string password)
        {
            return new ServerSpaceIdentifier(url, space, password);
        }

        public static ServerSpaceIdentifier PersistentOrAnonymous(string url, string space)
        {
            return new ServerSpaceIdentifier(url, space, null);
        }
    }
}

namespace Renmerix.DataDrivers.RenmerixServer
{
    public partial interface IServerConnection
    {
    }

    public partial interface IServerConnectionProvider
    {
        ServerSpaceConnectionFactory GetFactory(ServerSpaceIdentifier spaceId);

        Task<IServerConnection> GetOrOpenConnectionAsync(ServerSpaceIdentifier spaceId, CancellationToken token);
    }

    public partial class ServerSpaceConnectionFactory
    {
        public ServerSpaceConnectionFactory(Func<CancellationToken, Task<IServerConnection>> openConnection)
        {
            OpenConnection = openConnection;
        }

        public Func<CancellationToken, Task<IServerConnection>> OpenConnection { get; }
    }

    public partial class CredVaultSessionRepository
    {
        public CredVaultSessionRepository(IDesktopCredentialVault vault, SessionConsumer consumer)
        {
            Vault = vault;
            Consumer = consumer;
        }

        public IDesktopCredentialVault Vault { get; }

        public SessionConsumer Consumer { get; }
    }

    public partial class CredVaultNoninteractiveAuthenticator
    {
        public CredVaultNoninteractiveAuthenticator(IDesktopCredentialVault vault)
        {
            Vault = vault;
        }

        public IDesktopCredentialVault Vault { get; }
    }

    public sealed partial class NoAutoSignInMigrationRepository
    {
        public static NoAutoSignInMigrationRepository Instance { get; } = new NoAutoSignInMigrationRepository();
    }

    public partial class ServerConnectionProvider : IServerConnectionProvider
    {
        public ServerConnectionProvider(CredVaultSessionRepository sessions, CredVaultNoninteractiveAuthenticator authenticator, NoAutoSignInMigrationRepository migration)
        {
        }

        public ServerSpaceConnectionFactory GetFactory(ServerSpaceIdentifier spaceId)
        {
            return new ServerSpaceConnectionFactory(token => GetOrOpenConnectionAsync(spaceId, token));
        }

        public Task<IServerConnection> GetOrOpenConnectionAsync(ServerSpaceIdentifier spaceId, CancellationToken token)
        {
            return Task.FromException<IServerConnection>(new NotSupportedException($"No Renmerix server can be reached from this build (space '{spaceId.Space}' at {spaceId.Url})."));
        }
    }
}
