namespace SolraBex.Common.Services;

public interface ILicensingService
{
    /// <summary>
    /// The result pairs the refusal message, null when licensed, with the validity flag.
    /// </summary>
    Task<(string? error, bool valid)> ValidateLicense();

    void CreateEnvironmentInfo();

    string GetSignature();
}
