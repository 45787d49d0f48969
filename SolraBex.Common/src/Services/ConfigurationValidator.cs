/*
 * Gives the validator a constructor that takes a credential vault and keeps it in a read-only
 * field.
 */
using Renmerix.CSContracts.Database;
using Renmerix.CSContracts.Encryption;
using SolraBex.Common.Configuration;
using System.Collections.Generic;
using System.IO;

namespace SolraBex.Common.Services;

public partial class ConfigurationValidator : IConfigurationValidator
{
	/// <summary>
	/// Assigned only by the constructor below.
	/// </summary>
	private readonly IDesktopCredentialVault credentialVault;

	public ConfigurationValidator(IDesktopCredentialVault credentialVault)
	{
		this.credentialVault = credentialVault;
	}
}
