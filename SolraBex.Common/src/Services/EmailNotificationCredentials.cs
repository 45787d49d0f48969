/*
 * Holds the account, domain and password of an email login, serialized with Newtonsoft.Json under
 * short keys; renaming those keys would stop records serialized earlier from being read back.
 */
using Renmerix.CSContracts.Encryption;
using Newtonsoft.Json;

namespace SolraBex.Common.Services;

public class EmailNotificationCredentials
{
	public const string VaultRecordId = "email-creds";

	private string _account;
	private string _domain;
	private string _password;

	[JsonProperty("acc")]
	public string Account { get => _account; set => _account = value; }

	[JsonProperty("domain")]
	public string Domain { get => _domain; set => _domain = value; }

	[JsonProperty("pwd")]
	public string Password { get => _password; set => _password = value; }
}
