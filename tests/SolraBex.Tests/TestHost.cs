/*
 * Shared setup for the tests: a service provider registered as the program registers it, per-test
 * vaults and temporary folders, free loopback ports, and WebhookReceiver, an HTTP listener that
 * answers one posted request per ReceiveAsync call.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.DependencyInjection;
using Renmerix.CSContracts.Encryption;
using SolraBex.Common.Configuration;
using SolraBex.Common.IOC;
using SolraBex.Common.Services;

namespace SolraBex.Tests;

internal static class TestHost
{
    /// <summary>
    /// Registers the services as the program does; a test's own vault, when given, replaces the
    /// machine's one.
    /// </summary>
    public static ServiceProvider BuildServices(ProgramConfiguration configuration, IDesktopCredentialVault vault = null)
    {
        var services = new ServiceCollection();
        services.AddSingleton(configuration);
        services.AddSolraBexServices();
        if (vault != null)
        {
            // Registered after AddSolraBexServices, so as the last registration for the type it is
            // the one GetRequiredService returns.
            services.AddSingleton(vault);
        }

        return services.BuildServiceProvider();
    }

    public static IDesktopCredentialVault CreateVault() =>
        IDesktopCredentialVault.CreateInstance(new CredentialVaultConfiguration(CreateFolder()), NotificationSecretStore.IdentifierSalt);

    public static string CreateFolder()
    {
        // Uses a random name under a common temp subfolder; these folders are not deleted
        // afterwards.
        var folder = Path.Combine(Path.GetTempPath(), "solrabex-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static int FreePort()
    {
        // Port 0 lets the system pick a free port, which is read back and then released. Another
        // process can take it before the caller binds it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>
/// A webhook receiver on 127.0.0.1 that records the requests posted to it.
/// </summary>
internal sealed class WebhookReceiver : IDisposable
{
    private readonly HttpListener listener = new HttpListener();

    public WebhookReceiver()
    {
        // HttpListener prefixes must end with a slash.
        Url = $"http://127.0.0.1:{TestHost.FreePort()}/hook/";
        listener.Prefixes.Add(Url);
        listener.Start();
    }

    public string Url { get; }

    public async Task<(string ContentType, string Body)> ReceiveAsync()
    {
        // Waits at most ten seconds for one request; after that, WaitAsync throws a
        // TimeoutException.
        var context = await listener.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(10));
        using var reader = new StreamReader(context.Request.InputStream);
        var body = await reader.ReadToEndAsync();
        // Answering 200 and closing the response lets the sender's await finish. The request's
        // content type is returned together with the body.
        context.Response.StatusCode = 200;
        context.Response.Close();
        return (context.Request.ContentType, body);
    }

    public void Dispose() => listener.Close();
}
