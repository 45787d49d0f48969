/*
 * Adapter that forwards both SSL interfaces to the shared SslManager.Instance, so certificate
 * checks and configuration updates act on that one manager. The static Instance is the object the
 * service module registers for both interfaces.
 */
using Renmerix.CSContracts.Network;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace SolraBex.Common.Services;

public class SolraBexSslManager : ISslCertificateValidator, ISslManager
{
    public SolraBexSslManager()
    {
    }

    private static readonly SolraBexSslManager instance = new SolraBexSslManager();
    public static SolraBexSslManager Instance => instance;

    public bool ServerCertificateValidationCallback(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        return ((ISslCertificateValidator)SslManager.Instance).ServerCertificateValidationCallback(sender, certificate, chain, sslPolicyErrors);
    }

    public void Update(SslManagerConfiguration config)
    {
        SslManager.Instance.Update(config);
    }
}
