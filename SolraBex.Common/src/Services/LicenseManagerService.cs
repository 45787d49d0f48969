/*
 * Checks the product license through the shared LicensingService. The constructor builds the
 * environment info and initializes LicensingService. ValidateLicense then points the service at
 * the configured key file and maps the result to an optional error message and a validity flag.
 */
using Renmerix.CSContracts.LicensingTypes;
using Renmerix.CSContracts.Util;
using Renmerix.Engine.Licensing;
using Renmerix.Engine.Licensing.Types;
using SolraBex.Common.Configuration;
using System;
using System.Threading.Tasks;
using Renmerix.FSContracts.LicensingTypes;
using System.Threading;

namespace SolraBex.Common.Services;

/// <summary>
/// Provide license validation
/// </summary>
public class LicenseManagerService : ILicensingService
{
    private readonly ProgramConfiguration _configuration;
    private EnvironmentInfo? Environment = null;
    private readonly TimeSpan TimeOut = TimeSpan.Zero;

    public LicenseManagerService(ProgramConfiguration configuration)
    {
        _configuration = configuration;
        CreateEnvironmentInfo();
    }

    public void CreateEnvironmentInfo()
    {
        // The null check makes repeated calls do nothing, so LicensingService.Initialize runs only
        // once per instance.
        if (Environment is not null) return;

		Environment = LicensingUtil.GetCommandLineEnvironmentInfo(ContractsUtil.GetVersion(), _configuration.ProductID);
        LicensingService.Initialize(TimeOut, Environment);
    }

	public string GetSignature()
	{
		// Relies on Environment having been set by the constructor.
		return Signature.Generate(Environment!);
	}


	/// <summary>
	/// Check if the license is valid
	/// </summary>
	public async Task<(string? error, bool valid)> ValidateLicense()
    {
        CreateEnvironmentInfo();

        LicenseConfiguration config = LicenseConfiguration.NewKeyFilePath(_configuration.LicenseKeyPath);
        var result = await LicensingService.GetInstance().ChangeConfigurationAsync(config, CancellationToken.None);

        // Item2 holds the license outcome, and a valid license returns no message. Any outcome
        // other than the Error case keeps the generic message.
        if (result.Item2.IsLicense)
            return (null, true);

        string message = "Unknown error during license validation";

        if (result.Item2 is LicenseResultForClients.Error error)
        {
            message = LicensingHelpers.GetErrorMessage(error.Item);
        }

        return (message, false);
	}
}
