/*
 * Checks a ProgramConfiguration and lazily yields one readable message per problem, running every
 * check rather than stopping at the first: product and license presence, file repository or server
 * link settings, the settings and vault credentials of the chosen failure notifier, and the data
 * types map file. An empty sequence means no problem was found. Because it is an iterator, file
 * system and vault lookups happen only while the caller enumerates, and again on each enumeration.
 */
using SolraBex.Common.Configuration;
using SolraBex.Common.RunOptions;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Encryption;

namespace SolraBex.Common.Services;

public partial class ConfigurationValidator : IConfigurationValidator
{
    public IEnumerable<string> CollectValidationErrors(ProgramConfiguration configuration)
    {
        // Verify license key
        if (string.IsNullOrWhiteSpace(configuration.ProductID))
        {
            yield return "Product types cannot be used with unlicensed editions, QA or an 'ex' version of TordaNix";
        }

        // Verify license key
        if (string.IsNullOrWhiteSpace(configuration.LicenseKeyPath) && !File.Exists(PathService.DefaultLicenseKeyPath))
        {
            // This is reported only when no path is configured and the default file is also
            // absent; a non-blank configured path alone satisfies this check.
            yield return $"License key not provided or not found at {PathService.DefaultLicenseKeyPath}";
        }

        // Verify file repository vs server link.
        if (!configuration.UseServerLink)
        {
            // This uses IsNullOrEmpty rather than the whitespace checks used above, so a path made
            // only of spaces counts as provided.
            if (string.IsNullOrEmpty(configuration.FileRepositoryPath) && !Directory.Exists(PathService.DefaultRepoPath))
                yield return $"File repository not provided or not found at {PathService.DefaultRepoPath}";
        }
        else
        {
            if (string.IsNullOrEmpty(configuration.ServerUrl))
                yield return "Server URL not provided";

            if (string.IsNullOrEmpty(configuration.ServerSpace))
                yield return "Space ID not provided";
        }

        // Verify email or webhook notification parameters
        // ReSharper disable once ConvertIfStatementToSwitchStatement
        if (configuration.ProjectFailureNotifier == ProjectFailureNotifierType.Email)
        {
            if (string.IsNullOrWhiteSpace(configuration.EmailConfig.SmtpServerAddress))
                yield return "SMTP server address not provided";

            // The vault is read only for the Email notifier; a missing record and a record with a
            // blank Account produce different messages.
            EmailNotificationCredentials? emailCreds =
                credentialVault.LoadGlobalCredentialRecord<EmailNotificationCredentials>(EmailNotificationCredentials.VaultRecordId, "solrabex-email");
            if (emailCreds == default)
            {
                yield return "Email notification account name and password not specified in the secret store.";
            }
            else if (string.IsNullOrWhiteSpace(emailCreds.Account))
            {
                yield return "Email notification account name not set in the secret store.";
            }
        }
        else if (configuration.ProjectFailureNotifier == ProjectFailureNotifierType.Webhook)
        {
            // check valid webhook URL
            if (string.IsNullOrEmpty(configuration.WebhookConfig.WebhookUrl))
                yield return "Webhook URL not provided";
            else if (!Uri.IsWellFormedUriString(configuration.WebhookConfig.WebhookUrl, UriKind.Absolute))
                yield return $"WEbhook URL not a valid URI '{configuration.WebhookConfig.WebhookUrl}'";

            // check notification template not null/empty
            if (string.IsNullOrEmpty(configuration.WebhookConfig.NotificationTemplate))
                yield return "Webhook payload template not provided";
        }

        // A null path skips this check, but File.Exists returns false for an empty string, so an
        // empty path is reported as missing.
        if (configuration.DataTypesMapPath != null
            && File.Exists(configuration.DataTypesMapPath) == false)
        {
            yield return $"Data types map file is missing `{configuration.DataTypesMapPath}`";
        }
    }
}
