// Stand-in for the outside Renmerix.CSContracts.Network types: called members only.
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Renmerix.CSContracts.Network
{
    public partial interface ISslCertificateValidator
    {
        bool ServerCertificateValidationCallback(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors);
    }

    public partial interface ISslManager
    {
        void Update(SslManagerConfiguration config);
    }

    public partial class SslManagerConfiguration
    {
        public bool AcceptInvalidCertificates { get; set; }
    }

    /// <summary>
    /// Accepts a certificate that passed the platform checks, or any certificate when configured to.
    /// </summary>
    public partial class SslManager : ISslManager, ISslCertificateValidator
    {
        private SslManagerConfiguration configuration = new SslManagerConfiguration();

        public static SslManager Instance { get; } = new SslManager();

        public void Update(SslManagerConfiguration config)
        {
            configuration = config;
        }

        bool ISslCertificateValidator.ServerCertificateValidationCallback(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None || configuration.AcceptInvalidCertificates;
        }
    }

    public static partial class NetworkUtil
    {
        public static bool IsConfigured { get; private set; }

        public static void ConfigureNetwork()
        {
            IsConfigured = true;
        }
    }
}
