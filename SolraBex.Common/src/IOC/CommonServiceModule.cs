/*
 * Registers the program's shared services as singletons on a ServiceCollection and returns the
 * same collection so calls can be chained. ProgramConfiguration must already be registered,
 * because the credential vault factory resolves it with GetRequiredService, which throws when it
 * is missing.
 */
using Microsoft.Extensions.DependencyInjection;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.Network;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services.Notifiers;
using SolraBex.Common.Services;

namespace SolraBex.Common.IOC;

public static class CommonServiceModule
{
	public static ServiceCollection AddSolraBexServices(this ServiceCollection services)
	{
		services.AddSingleton<IDesktopCredentialVault>(provider =>
			IDesktopCredentialVault.CreateInstance(
				DesktopCredentialManager.DefaultConfiguration.UsingConfiguration(provider.GetRequiredService<ProgramConfiguration>()),
				NotificationSecretStore.IdentifierSalt));
		services.AddSingleton<IConfigurationValidator, ConfigurationValidator>();
		services.AddSingleton<IRunProjectAsyncService, RunProjectAsyncService>();
		services.AddSingleton<ILicensingService, LicenseManagerService>();
		services.AddSingleton<IDataTypesMapProvider, DataTypesMapProvider>();
		services.AddSingleton<IServerLinkService, ServerLinkService>();
		// Both SSL interfaces resolve to the one static SolraBexSslManager instance, so the
		// container never builds a second one.
		services.AddSingleton<ISslManager>(_ => SolraBexSslManager.Instance);
		services.AddSingleton<ISslCertificateValidator>(_ => SolraBexSslManager.Instance);
		services.AddSingleton<IRenmerixProjectRunnerService, RenmerixProjectRunnerService>();
		services.AddSingleton<IRepositoryManager, RepositoryManager>();
		services.AddSingleton<IProjectDocumentationService, ProjectDocumentationService>();
		services.AddSingleton<FailureNotifierFactory>();
		// With three FailureNotifier registrations, asking for a single FailureNotifier gives the
		// last one, DummyNotifier, while IEnumerable<FailureNotifier> yields all three in this
		// order.
		services.AddSingleton<FailureNotifier, WebhookNotifier>();
		services.AddSingleton<FailureNotifier, EmailNotifier>();
		services.AddSingleton<FailureNotifier, DummyNotifier>();
		return services;
	}
}
