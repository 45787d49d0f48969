// Stand-in for the outside server API (Renmerix.DataDrivers.RenmerixServer connection members, Renmerix.Server.Sdk client
// and Renmerix.Server.Sdk.Model user types): called members only. No Renmerix server can be had here, so the client's call fails
// with a message saying so.
using Renmerix.Server.Sdk;
using Renmerix.Server.Sdk.Model;

namespace Renmerix.DataDrivers.RenmerixServer
{
    public partial interface IServerConnection
    {
        ApiClient ApiClient { get; }

        ApiSession ApiSession { get; }
    }
}

namespace Renmerix.Server.Sdk
{
    public partial class ApiSession
    {
    }

    public partial class ApiClient
    {
        public Task<AuthenticatedUser> GetCurrentAuthenticatedUserAsync(ApiSession session, CancellationToken token)
        {
            return Task.FromException<AuthenticatedUser>(new NotSupportedException("No Renmerix server can be reached from this build."));
        }
    }
}

namespace Renmerix.Server.Sdk.Model
{
    public abstract partial class AuthenticatedUser
    {
    }

    public partial class AnonumousAuthenticatedUser : AuthenticatedUser
    {
    }

    public partial class LegacyAuthenticatedUser : AuthenticatedUser
    {
        public string SpaceName { get; set; }
    }

    public partial class RealAuthenticatedUser : AuthenticatedUser
    {
        public string UserName { get; set; }
    }
}
