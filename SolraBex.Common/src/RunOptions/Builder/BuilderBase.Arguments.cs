namespace SolraBex.Common.RunOptions.Builder;

public abstract partial class BuilderBase
{
	/// <summary>
	/// Lower case, like <see cref="ArgIsSpawned"/>, because it is compared against the lower-cased argument.
	/// </summary>
	public const string ArgLicenseKeyFile = "/licensekey";
}
