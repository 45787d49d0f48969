/*
 * Builds server link objects: a link type, space identifiers taken either from configuration or
 * from an explicit URL, space and optional password, and the connection provider used to open
 * connections.
 */
using Renmerix.CSContracts.ServerLink;
using Renmerix.DataDrivers.RenmerixServer;
using Renmerix.Engine;

namespace SolraBex.Common.Services;

public interface IServerLinkService
{
    ServerLinkType CreateServerLinkType();

    ServerSpaceIdentifier GetSpaceId();

    IServerConnectionProvider ConnectionProvider { get; }

    ServerSpaceIdentifier GetSpaceId(string serverUrl, string serverSpace, string? serverSpacePassword);
}
