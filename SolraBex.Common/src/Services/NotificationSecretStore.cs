using Renmerix.CSContracts.Encryption;
using SolraBex.Common.Configuration;

namespace SolraBex.Common.Services;

/// <summary>
/// Where the notification secrets (e-mail account, server space passwords) are kept: the credential
/// vault under <see cref="PathService.CredVaultPath"/>.
/// </summary>
public static class NotificationSecretStore
{
	/// <summary>
	/// Salt that keeps this program's vault apart from other programs' vaults in the same folder.
	/// </summary>
	public const string IdentifierSalt = "solrabex-notifications";

	public static CredentialVaultConfiguration UsingConfiguration(this CredentialVaultConfiguration defaults, ProgramConfiguration configuration)
	{
		return defaults with { StorageFolder = PathService.CredVaultPath };
	}
}
