namespace SolraBex.Common;

/// <summary>
/// Process exit codes; the values in the 400 and 500 range follow HTTP status meanings (bad
/// request, unauthorized, forbidden, server error).
/// </summary>
public static class SolraBexExitCodes
{
	/// <summary>
	/// Ok (all success)
	/// </summary>
	public const int Ok = 0;

	/// <summary>
	/// Ok, but some or all operations failed
	/// </summary>
	public const int OkRunWithErrors = 1;

	/// <summary>
	/// Arguments failed to parse
	/// </summary>
	public const int ErrorInvalidArguments = 400;

	/// <summary>
	/// RenmerixServer Authentication failed
	/// </summary>
	public const int InvalidCredentials = 401;

	/// <summary>
	/// License not valid
	/// </summary>
	public const int LicenseError = 403;

	/// <summary>
	/// General failure, can't start, can't read configuration, unknown exceptions
	/// </summary>
	public const int GeneralFailure = 500;

	/// <summary>
	/// Configuration is invalid
	/// </summary>
	public const int InvalidConfiguration = 501;

	/// <summary>
	/// Returns a readable text for an exit code; any value not listed falls through to
	/// "&lt;code&gt; Unknown Error", for example 7 gives "7 Unknown Error".
	/// </summary>
	public static string Explain(int exitCode)
	{
		return exitCode switch
		{
			Ok => "Success, no Errors",
			OkRunWithErrors => "Success, Some Errors",
			ErrorInvalidArguments => "Arguments are invalid or are incorrectly formatted",
			GeneralFailure => "Failure, general, can't start, trace error",
			InvalidCredentials => "Invalid credentials when connecting to RenmerixServer",
			InvalidConfiguration => "Invalid configuration file or data",
			LicenseError => "Invalid license key for running projects",
			_ => $"{exitCode} Unknown Error"
		};
	}
}
