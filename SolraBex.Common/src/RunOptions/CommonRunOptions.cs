namespace SolraBex.Common.RunOptions;

/// <summary>
/// Options shared by every command; concrete option types derive from this class.
/// </summary>
public abstract class CommonRunOptions
{
	private string? _licenseKeyFileName;
	private string? _importConfigFileName;
	private bool _isSpawnedProcess;

	protected CommonRunOptions()
	{
	}

	/// <summary>
	/// Path to a key that overrides the current user license
	/// </summary>
	public string? LicenseKeyFileName
	{
		get => _licenseKeyFileName;
		set => _licenseKeyFileName = value;
	}

	/// <summary>
	/// Path to the configuration file
	/// </summary>
	public string? ImportConfigFileName
	{
		get => _importConfigFileName;
		set => _importConfigFileName = value;
	}

	/// <summary>
	/// True when the main process was sent to be executed in a different session, used normally to spawn to UserInteractive session when running as a service
	/// </summary>
	public bool IsSpawnedProcess
	{
		get => _isSpawnedProcess;
		set => _isSpawnedProcess = value;
	}
}
