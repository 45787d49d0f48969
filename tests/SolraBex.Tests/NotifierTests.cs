/*
 * Runs the failure notifiers end to end. Each test builds the program's own services through
 * TestHost, asks the factory for a webhook or email notifier, and sends a digest from Digest that
 * holds one error and a fixed argument line. Webhook tests start a WebhookReceiver before
 * notifying, then check the content type and body it recorded. Email tests run a local SMTP server
 * on a free port and keep the account in a test vault. The last test shows the email notifier
 * stopping with a plain message when the host or the vault account is missing.
 */
using Microsoft.Extensions.DependencyInjection;
using netDumbster.smtp;
using Renmerix.CSContracts.Errors;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services;
using SolraBex.Common.Services.Notifiers;
using Xunit;

namespace SolraBex.Tests;

public class NotifierTests
{
    /// <summary>
    /// Builds a digest with exactly one error. projectPath defaults to an ordinary project file,
    /// but the escaping test passes quotes and angle brackets through it so they reach the
    /// ProjectPath token.
    /// </summary>
    private static NotificationDigest Digest(string projectPath = "/data/sales.renmerix")
    {
        var errors = new ErrorCollection();
        errors.Add("Table <Sales> failed");
        return new NotificationDigest(errors, projectPath, "sales.renmerix /p A=1");
    }

    /// <summary>
    /// Resolves the notifier through the factory from a fresh provider, so it sees the
    /// configuration object exactly as passed. A vault given here replaces the machine's vault in
    /// that provider.
    /// </summary>
    private static FailureNotifier Notifier(ProgramConfiguration configuration, ProjectFailureNotifierType type, Renmerix.CSContracts.Encryption.IDesktopCredentialVault vault = null) =>
        TestHost.BuildServices(configuration, vault).GetRequiredService<FailureNotifierFactory>().GetNotifier(type);

    [Fact]
    public async Task The_webhook_posts_the_default_template_with_every_placeholder_replaced()
    {
        using var receiver = new WebhookReceiver();
        var configuration = new ProgramConfiguration { WebhookConfig = { WebhookUrl = receiver.Url } };

        // Notify awaits the HTTP response, and only ReceiveAsync answers with 200. So the receive
        // must already be running, or the post would go unanswered until the receiver's ten-second
        // timeout.
        var received = receiver.ReceiveAsync();
        await Notifier(configuration, ProjectFailureNotifierType.Webhook).Notify(Digest(), CancellationToken.None);
        var (contentType, body) = await received;

        Assert.Equal("application/json; charset=utf-8", contentType);
        // No {UPPER_CASE} placeholder may survive in the rendering of the default template.
        Assert.DoesNotMatch(@"\{[A-Z_]+\}", body);
        // These fragments pin the default template's layout: the machine name, the argument line
        // from Digest and the message of the single error.
        Assert.Contains($"computerName: \"{Environment.MachineName}\"", body);
        Assert.Contains("args:\"sales.renmerix /p A=1\"", body);
        Assert.Contains("\"message\": \"Table <Sales> failed\"", body);
    }

    [Fact]
    public void Every_token_the_configuration_program_offers_is_replaced()
    {
        // Builds a template of every NotificationToken's id separated by spaces. A token added to
        // the enum without a replacement would then show up as a leftover placeholder.
        var template = string.Join(" ", Enum.GetValues<NotificationToken>().Select(NotificationDigest.GetTokenId));

        var rendered = Notifier(new ProgramConfiguration(), ProjectFailureNotifierType.Webhook).RenderTemplate(template, Digest());

        Assert.DoesNotMatch(@"\{[A-Z_0-9]+\}", rendered);
        // Three consecutive tokens, in enum order, must render as the machine name, the user name
        // and 1.
        Assert.Contains($" {Environment.MachineName} {Environment.UserName} 1 ", rendered);
    }

    /// <summary>
    /// Each row pairs an escaping mode with the content type it sends and the way the path
    /// a"b&lt;c&gt; comes out. Json escapes only the quote, XML turns the quote and both brackets
    /// into entities, and None leaves the path unchanged.
    /// </summary>
    [Theory]
    [InlineData(TemplateEscaping.Json, "application/json; charset=utf-8", "a\\\"b<c>")]
    [InlineData(TemplateEscaping.XML, "application/xml; charset=utf-8", "a&quot;b&lt;c&gt;")]
    [InlineData(TemplateEscaping.None, "text/plain; charset=utf-8", "a\"b<c>")]
    public async Task Values_are_escaped_and_sent_as_the_escaping_mode_says(TemplateEscaping escaping, string expectedContentType, string expectedPath)
    {
        using var receiver = new WebhookReceiver();
        // The template is only the ProjectPath token in brackets, so the body is exactly the
        // escaped path wrapped in [ and ].
        var configuration = new ProgramConfiguration
        {
            WebhookConfig = { WebhookUrl = receiver.Url, Escaping = escaping, NotificationTemplate = "[" + NotificationDigest.GetTokenId(NotificationToken.ProjectPath) + "]" },
        };

        var received = receiver.ReceiveAsync();
        await Notifier(configuration, ProjectFailureNotifierType.Webhook).Notify(Digest("a\"b<c>"), CancellationToken.None);

        Assert.Equal((expectedContentType, "[" + expectedPath + "]"), await received);
    }

    [Fact]
    public async Task The_email_is_sent_to_the_configured_receiver_with_the_vault_account()
    {
        // FreePort returns a port that was free a moment earlier, and the SMTP server then binds
        // it.
        var port = TestHost.FreePort();
        using var server = SimpleSmtpServer.Start(port);
        var vault = TestHost.CreateVault();
        // The sender account comes only from this vault record, not from EmailConfig, which is why
        // the From address must equal the stored account.
        vault.SaveGlobalCredentialRecord(EmailNotificationCredentials.VaultRecordId, new EmailNotificationCredentials { Account = "robot@example.com", Password = "secret" }, "solrabex-email");
        var configuration = new ProgramConfiguration { EmailConfig = { SmtpServerAddress = "127.0.0.1", SmtpPort = port, SendTo = "ops@example.com" } };

        await Notifier(configuration, ProjectFailureNotifierType.Email, vault).Notify(Digest(), CancellationToken.None);

        var email = Assert.Single(server.ReceivedEmail);
        Assert.Equal("robot@example.com", email.FromAddress.Address);
        Assert.Equal("ops@example.com", Assert.Single(email.ToAddresses).Address);
        Assert.Equal(configuration.EmailConfig.SubjectPrefix + " Project run failed", email.Subject);
        // The error text is HTML-escaped in the body, so <Sales> appears as entities.
        Assert.Contains("Table &lt;Sales&gt; failed", email.MessageParts[0].BodyData);
    }

    [Fact]
    public async Task The_email_ends_with_a_message_when_the_server_or_the_credentials_are_missing()
    {
        // A default configuration has no SMTP host, and the fresh vault has no email record. The
        // first send therefore fails on the host, and once the host is set it fails on the
        // credentials, so the host is checked first.
        var configuration = new ProgramConfiguration();
        var notifier = Notifier(configuration, ProjectFailureNotifierType.Email, TestHost.CreateVault());

        // ThrowsAsync passes only for exactly Exception, not a subclass of it.
        Assert.Equal("SMTP host not specified", (await Assert.ThrowsAsync<Exception>(() => notifier.Notify(Digest(), CancellationToken.None))).Message);

        configuration.EmailConfig.SmtpServerAddress = "127.0.0.1";
        Assert.Equal("Email account credentials (account/password) not specified", (await Assert.ThrowsAsync<Exception>(() => notifier.Notify(Digest(), CancellationToken.None))).Message);
    }
}
