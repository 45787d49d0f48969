/*
 * Tests ConfigurationValidator and configuration saving. Each test starts from a configuration
 * built by Valid, breaks particular settings, and compares the full list of messages in order, so
 * the order of the validator's checks is part of what is tested. The vault given to the validator
 * is the same one the test writes email credentials into.
 */
using SolraBex.Common.Configuration;
using SolraBex.Common.Services;
using Xunit;

namespace SolraBex.Tests;

public class ValidatorTests
{
    /// <summary>
    /// A product id, a licence key path and an existing repository folder are enough for no errors;
    /// the key file itself is never created.
    /// </summary>
    private static ProgramConfiguration Valid(string folder) => new ProgramConfiguration
    {
        ProductID = "P-1",
        LicenseKeyPath = Path.Combine(folder, "key.txt"),
        FileRepositoryPath = folder,
    };

    [Fact]
    public void Each_problem_of_the_configuration_is_reported()
    {
        var folder = TestHost.CreateFolder();
        var validator = new ConfigurationValidator(TestHost.CreateVault());

        Assert.Empty(validator.CollectValidationErrors(Valid(folder)));

        var server = Valid(folder);
        // Clearing the product id while the server link is on, with an empty space and a missing
        // types map, yields exactly these four messages in this order.
        server.ProductID = null;
        server.UseServerLink = true;
        server.ServerSpace = "";
        server.DataTypesMapPath = Path.Combine(folder, "missing.txt");
        Assert.Equal(new[]
        {
            "Product types cannot be used with unlicensed editions, QA or an 'ex' version of TordaNix",
            "Server URL not provided",
            "Space ID not provided",
            $"Data types map file is missing `{server.DataTypesMapPath}`",
        }, validator.CollectValidationErrors(server));

        var webhook = Valid(folder);
        webhook.ProjectFailureNotifier = ProjectFailureNotifierType.Webhook;
        // Webhook notification with no URL and a blank template gives both messages. A URL that is
        // not a valid URI then gives its own message.
        webhook.WebhookConfig.NotificationTemplate = "";
        Assert.Equal(new[] { "Webhook URL not provided", "Webhook payload template not provided" }, validator.CollectValidationErrors(webhook));
        webhook.WebhookConfig.WebhookUrl = "not a url";
        Assert.Contains("WEbhook URL not a valid URI 'not a url'", validator.CollectValidationErrors(webhook));
    }

    [Fact]
    public void The_email_check_reads_the_credentials_the_notifier_and_the_configuration_program_use()
    {
        var folder = TestHost.CreateFolder();
        var vault = TestHost.CreateVault();
        var validator = new ConfigurationValidator(vault);
        var email = Valid(folder);
        email.ProjectFailureNotifier = ProjectFailureNotifierType.Email;

        Assert.Equal(new[]
        {
            "SMTP server address not provided",
            "Email notification account name and password not specified in the secret store.",
        }, validator.CollectValidationErrors(email));

        email.EmailConfig.SmtpServerAddress = "127.0.0.1";
        // A record holding only a password narrows the error to the account name. Saving again
        // under the same id with both fields clears it, so the second save replaces the first.
        vault.SaveGlobalCredentialRecord(EmailNotificationCredentials.VaultRecordId, new EmailNotificationCredentials { Password = "p" }, "solrabex-email");
        Assert.Equal(new[] { "Email notification account name not set in the secret store." }, validator.CollectValidationErrors(email));

        vault.SaveGlobalCredentialRecord(EmailNotificationCredentials.VaultRecordId, new EmailNotificationCredentials { Account = "a@b.c", Password = "p" }, "solrabex-email");
        Assert.Empty(validator.CollectValidationErrors(email));
    }

    [Fact]
    public void A_blank_repository_path_is_accepted_when_the_default_repository_folder_exists()
    {
        var configuration = Valid(TestHost.CreateFolder());
        configuration.FileRepositoryPath = null;
        // Records whether the default folder already existed, so that only a folder created here
        // is deleted.
        var created = !Directory.Exists(PathService.DefaultRepoPath);
        Directory.CreateDirectory(PathService.DefaultRepoPath);
        try
        {
            Assert.Empty(new ConfigurationValidator(TestHost.CreateVault()).CollectValidationErrors(configuration));
        }
        finally
        {
            if (created)
            {
                Directory.Delete(PathService.DefaultRepoPath);
            }
        }
    }

    [Fact]
    public void The_saved_configuration_is_read_back_and_a_failed_save_is_reported()
    {
        var folder = TestHost.CreateFolder();
        var target = Path.Combine(folder, "renmerix.json");

        Assert.True(Valid(folder).Save(target));
        // Save reports success as a bool, and reading the file back into a fresh configuration
        // restores the product id.
        Assert.Equal("P-1", new ProgramConfiguration().AddFromFileIfExists(target).ProductID);
        // A target inside a folder that does not exist makes Save return false rather than throw.
        Assert.False(Valid(folder).Save(Path.Combine(folder, "missing", "renmerix.json")));
    }
}
