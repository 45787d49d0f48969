#nullable enable

using Renmerix.CSContracts;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.ServerLink;
using SolraBex.Common.Configuration;
using ServerConnectionProvider = Renmerix.DataDrivers.RenmerixServer.ServerConnectionProvider;
using Renmerix.DataDrivers.RenmerixServer;
using Renmerix.Engine;

namespace SolraBex.Common.Services;

/// <summary>
/// Builds server connection parameters from the run configuration and stored credentials. The
/// connection provider is created once per service, so every factory it hands out shares the same
/// session repository and authenticator.
/// </summary>
public class ServerLinkService : IServerLinkService
{
    private readonly ProgramConfiguration _configuration;
    private readonly IDesktopCredentialVault _credentialVault;
    private readonly IServerConnectionProvider _connectionProvider;

    public ServerLinkService(ProgramConfiguration configuration, IDesktopCredentialVault credentialVault)
    {
        _configuration = configuration;
        _credentialVault = credentialVault;
        // Sessions are stored in the credential vault under the command-line consumer, so they
        // stay apart from sessions kept for other consumers.
        CredVaultSessionRepository persistentSessionRepository = new CredVaultSessionRepository(_credentialVault, SessionConsumer.CmdlineApp);
        CredVaultNoninteractiveAuthenticator noninteractiveAuthenticator = new CredVaultNoninteractiveAuthenticator(_credentialVault);
        _connectionProvider = new ServerConnectionProvider(persistentSessionRepository, noninteractiveAuthenticator, NoAutoSignInMigrationRepository.Instance);
    }
    
    /// <summary>
    /// Returns space identifier used to open and authenticate a connection to a Renmerix server.
    ///
    /// Collect parameters for the server link:
    /// -- Server URL, for API calls or browser UI, including scheme and optional port.
    /// -- User account credentials, consisting of user name and either a password or an API token.
    /// -- The primary space on the server.
    ///
    /// All these parameters are attributes of some space on the Renmerix server. When these are
    /// gathered together as a collection of parameters, they are a "space identifier" that
    /// uniquely identifies the space to use for processing.
    ///
    /// The space identifier info is used to open and authenticate a connection to the server.
    /// The authentication method consists of presenting a user account and a password or API token.
    ///
    /// To support authenticating a space identifier, this method collects the parameters
    /// as specified in the runtime configuration.
    /// </summary>
    /// <returns>Space identifier</returns>
    public ServerSpaceIdentifier GetSpaceId()
    {
        // With the server link turned off, no credentials are read, and CreateServerLinkType then
        // returns ServerLinkType.None.
        if (!_configuration.UseServerLink)
        {
            return ServerSpaceIdentifier.None;
        }

        string? spacePassword = null;
        // The vault is queried only when a space is configured. An empty space passes a null
        // password on, which leads to the persistent-or-anonymous identifier.
        if (!string.IsNullOrEmpty(_configuration.ServerSpace))
        {
            spacePassword = _credentialVault.LoadSpacePassword(_configuration.ServerUrl, _configuration.ServerSpace);
        }

        return GetSpaceId(_configuration.ServerUrl, _configuration.ServerSpace, spacePassword);
    }

    /// <summary>
    /// Returns space identifier used to open and authenticate a connection to a Renmerix server.
    ///
    /// Collect parameters for the server link:
    /// -- Server URL, for API calls or browser UI, including scheme and optional port.
    /// -- User account credentials, consisting of user name and either a password or an API token.
    /// -- The primary space on the server.
    ///
    /// All these parameters are attributes of some space on the Renmerix server. When these are
    /// gathered together as a collection of parameters, they are a "space identifier" that
    /// uniquely identifies the space to use for processing.
    ///
    /// The space identifier info is used to open and authenticate a connection to the server.
    /// The authentication method consists of presenting a user account and a password or API token.
    ///
    /// To support authenticating a space identifier, this method collects the parameters
    /// as specified in the arguments.
    /// </summary>
    /// <returns>Space identifier</returns>
    public ServerSpaceIdentifier GetSpaceId(string serverUrl, string serverSpace, string? serverSpacePassword)
    {
        // A password made only of whitespace counts as absent, so it never becomes a per-space
        // password.
        if (!string.IsNullOrWhiteSpace(serverSpacePassword))
        {
            // A non-empty space password was provided, using it includes its use along with the URL and space identifier
            return ServerSpaceIdentifier.PerSpacePassword(serverUrl, serverSpace, serverSpacePassword);
        }
        else
        {
            // A space password was not provided, using one to refer to this space is optional.
            // ServerSpaceIdentifier will try to use the persistent space password if it is available,
            // otherwise it will use an anonymous (empty) per-space password.
            return ServerSpaceIdentifier.PersistentOrAnonymous(serverUrl, serverSpace);
        }
    }

    /// <summary>
    /// Returns the ServerLinkType to be used to create a connection to the remote server specified
    /// in the runtime configuration.
    /// </summary>
    /// <returns>Server link type</returns>
    public ServerLinkType CreateServerLinkType()
    {
        ServerSpaceIdentifier spaceId = GetSpaceId();
        // A None identifier means the server link is off. Asking the provider for a factory
        // happens only for a real space.
        if (!spaceId.IsNone)
        {
            return ServerLinkType.NewConnectionFactory(ConnectionProvider.GetFactory(spaceId));
        }
        else
        {
            return ServerLinkType.None;
        }
    }

    /// <summary>
    /// Gets the connection provider
    /// </summary>
    public IServerConnectionProvider ConnectionProvider => _connectionProvider;
}
