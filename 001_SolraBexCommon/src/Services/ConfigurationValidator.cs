using Renmerix.CSContracts.Database;
using Renmerix.CSContracts.Encryption;
using SolraBex.Common.Configuration;
using System.Collections.Generic;
using System.IO;

namespace SolraBex.Common.Services;

public class ConfigurationValidator : IConfigurationValidator
{
	private readonly IDesktopCredentialVault credentialVault;

	public ConfigurationValidator(IDesktopCredentialVault credentialVault)
	{
		this.credentialVault = credentialVault;
	}

	/// <summary>
	/// Returns errors lazily, so each check, including its network calls, runs only when the
	/// sequence is enumerated; each check runs only when its setting is present.
	/// </summary>
	public IEnumerable<string> CollectValidationErrors(ProgramConfiguration configuration)
	{
		if (configuration.WebBaseUrl != null)
		{
			bool serverConnectionIsAvailable = ServerLinkService.GetInstance(configuration).TestConnectionToServer();
			if (!serverConnectionIsAvailable)
				yield return $"Server Link is not available at {configuration.WebBaseUrl}";
		}

		if (configuration.NotificationEmailAccount != null)
		{
			var (hasCreds, _, _, missingFields) = credentialVault.AreRequiredFieldsAvailable();
			if (!hasCreds)
				yield return $"Missing {string.Join(", ", missingFields)} for sending email notifications. Set those using the CRED CLI or "
					+ $"removing the field {nameof(ProgramConfiguration.NotificationEmailAccount)} from the configuration file";
		}

		if (configuration.LicenseKey != null)
		{
			var licensingService = new LicenseManagerService(configuration);
			// Blocks on the async validation until it finishes, because an iterator cannot await.
			if (licensingService.ValidateLicense().Result.valid == false)
				yield return $"License Key is invalid, failed to validate key with LicenseId `{configuration.LicenseKey?.LicenseId}`";
		}

		if (configuration.SignatureService != null)
		{
			var webClient = new System.Net.Http.HttpClient();

			bool isValidSignatureServiceConnection = MathHelpers.SignatureGenerator.IsSignatureServiceConnectionAvailable(webClient, configuration.SignatureService);
			if (!isValidSignatureServiceConnection)
				yield return $"{configuration.SignatureService} URL is not valid";
		}

		if (configuration.DataTypesMapPath != null 
			&& File.Exists(configuration.DataTypesMapPath) == false)
		{
			// The message contains a literal '$' before the path.
			yield return $"Data types map file is missing `${configuration.DataTypesMapPath}`";
		}
	}
}
