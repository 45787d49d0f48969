namespace SolraBex.Common.Services;

public interface ILicensingService
{
    /// <summary>
    /// The result is an unnamed pair of a string and a flag.
    /// </summary>
    Task<(string, bool)> ValidateLicense();

    void CreateEnvironmentInfo();

    string GetSignature();
}
