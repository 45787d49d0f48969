/// <summary>
/// Emails a failure digest as an HTML message. RenderTemplate builds the body: a fixed header, a
/// summary with the project path, command-line arguments and error count, then one row per error
/// and one per inner message, with every digest value HTML-encoded. Notify checks the SMTP settings
/// and loads stored credentials before it renders and sends, logs any send failure and rethrows it.
/// </summary>
internal sealed class EmailFailureNotifier : SolraBex.Common.Services.Notifiers.FailureNotifier {
    private readonly SolraBex.Common.Configuration.ProgramConfiguration configuration;
    private readonly Renmerix.CSContracts.Encryption.IDesktopCredentialVault credentialVault;
    private readonly Renmerix.CSContracts.Network.ISslCertificateValidator certificateValidator;

    public EmailFailureNotifier(SolraBex.Common.Configuration.ProgramConfiguration configuration, Renmerix.CSContracts.Encryption.IDesktopCredentialVault credentialVault, Renmerix.CSContracts.Network.ISslCertificateValidator certificateValidator) {
        this.configuration = configuration;
        this.credentialVault = credentialVault;
        this.certificateValidator = certificateValidator;
    }

    public override SolraBex.Common.Configuration.ProjectFailureNotifierType NotifierType {
        get {
            return SolraBex.Common.Configuration.ProjectFailureNotifierType.Email;
        }
    }

    /// <summary>
    /// Fragments are appended in a fixed order: opening parts, then the summary, then the header
    /// parts, one entry per error, and the closing parts.
    /// </summary>
    public override string RenderTemplate(string template, SolraBex.Common.Services.Notifiers.NotificationDigest digest) {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(CacheHelpers.bq(1886661014));
        builder.Append(CacheHelpers.bq(1886661528));

        // This count feeds both the number shown and the singular/plural choice below.
        int errorCount = digest.Errors.Count;
        System.Text.StringBuilder.AppendInterpolatedStringHandler summary =
            new System.Text.StringBuilder.AppendInterpolatedStringHandler(82, 4, builder);
        summary.AppendLiteral(CacheHelpers.bq(1886661506));
        // A null path or argument string becomes empty. Encoding stops characters such as < or &
        // in these values from breaking the markup.
        summary.AppendFormatted(System.Web.HttpUtility.HtmlEncode(digest.ProjectPath ?? string.Empty));
        summary.AppendLiteral(CacheHelpers.bq(1886661600));
        summary.AppendLiteral(CacheHelpers.bq(1886661584));
        summary.AppendFormatted(System.Web.HttpUtility.HtmlEncode(digest.CommandLineArguments ?? string.Empty));
        summary.AppendLiteral(CacheHelpers.bq(1886661427));
        summary.AppendFormatted(errorCount);
        summary.AppendLiteral(CacheHelpers.bq(1886661398));
        // Picks between two strings by count: 2 errors take the first, while 1 or 0 take the
        // second.
        summary.AppendFormatted(errorCount > 1 ? CacheHelpers.bq(1886661378) : CacheHelpers.bq(1886661406));
        summary.AppendLiteral(CacheHelpers.bq(1886664875));
        builder.Append(ref summary);

        builder.Append(CacheHelpers.bq(1886661495));
        builder.Append(CacheHelpers.bq(1886661528));
        builder.Append(CacheHelpers.bq(1886661498));
        builder.Append(CacheHelpers.bq(1886661480));
        builder.Append(CacheHelpers.bq(1886661360));

        foreach (Renmerix.CSContracts.Errors.Error error in digest.Errors) {
            // The location is encoded once per error and reused for its inner-message rows, so
            // each inner message shows its parent error's location.
            string location = System.Web.HttpUtility.HtmlEncode(error.Location?.Description ?? string.Empty);
            builder.AppendFormat(CacheHelpers.bq(1886661350), System.Web.HttpUtility.HtmlEncode(error.Message), location);
            // Null InnerMessages counts as empty, and the extra fragment below is written only
            // when there is at least one inner message.
            string[] innerMessages = error.InnerMessages ?? System.Array.Empty<string>();
            if (innerMessages.Length > 0) {
                builder.AppendFormat(CacheHelpers.bq(1886661173));
                foreach (string innerMessage in innerMessages) {
                    builder.AppendFormat(CacheHelpers.bq(1886661350), System.Web.HttpUtility.HtmlEncode(innerMessage), location);
                }
            }
        }

        // The closing fragments match the opening ones appended before the summary.
        builder.Append(CacheHelpers.bq(1886661125));
        builder.Append(CacheHelpers.bq(1886661236));
        builder.Append(CacheHelpers.bq(1886661495));
        builder.Append(CacheHelpers.bq(1886661243));
        return builder.ToString();
    }

    public override async System.Threading.Tasks.Task Notify(SolraBex.Common.Services.Notifiers.NotificationDigest digest, System.Threading.CancellationToken cancellationToken) {
        // A blank or whitespace-only server address fails here, before any rendering or credential
        // lookup.
        if (string.IsNullOrWhiteSpace(this.configuration.EmailConfig.SmtpServerAddress)) {
            throw new System.Exception(CacheHelpers.bq(1886664397));
        }
        string body = this.RenderTemplate(null, digest);
        string subject = this.configuration.EmailConfig.SubjectPrefix + CacheHelpers.bq(1886664227);
        // The record is read from the vault on every call, so stored credentials that change take
        // effect on the next notification.
        SolraBex.Common.Services.EmailNotificationCredentials credentials = this.credentialVault.LoadGlobalCredentialRecord<SolraBex.Common.Services.EmailNotificationCredentials>(CacheHelpers.bq(1886662672), CacheHelpers.bq(1886662658));
        // A missing record, or a blank account or password, stops the send. Past this check,
        // credentials is known to be non-null in the initializer below.
        if (string.IsNullOrWhiteSpace(credentials?.Account) || string.IsNullOrWhiteSpace(credentials?.Password)) {
            throw new System.Exception(CacheHelpers.bq(1886664197));
        }
        // The stored account is both the login and the sender. UseSSL selects Ssl encryption, and
        // otherwise None.
        Renmerix.CSContracts.DataConnectors.EmailDataConnector connector = new Renmerix.CSContracts.DataConnectors.EmailDataConnector() {
            SmtpServerAddress = this.configuration.EmailConfig.SmtpServerAddress,
            SmtpEncryption = this.configuration.EmailConfig.UseSSL ? Renmerix.CSContracts.EmailEncryption.Ssl : Renmerix.CSContracts.EmailEncryption.None,
            SmtpPort = this.configuration.EmailConfig.SmtpPort,
            LoginEmail = credentials?.Account,
            IsAccountSender = true,
            SenderEmail = credentials?.Account,
            Domain = credentials?.Domain,
            Password = credentials?.Password
        };
        try {
            await Renmerix.Engine.Email.Send.SendAsync(new Renmerix.Engine.Email.EmailMsg(
                this.configuration.EmailConfig.SendTo,
                string.Empty,
                string.Empty,
                subject,
                body,
                true,
                System.Array.Empty<Renmerix.Engine.Email.EmailAttachment>()),
                Renmerix.Engine.Email.Send.CreateConnectorChoice(connector),
                this.certificateValidator,
                cancellationToken);
        } catch (System.Exception ex) {
            // Only the exception message is logged; the bare throw then rethrows the same
            // exception with its stack, so the caller still sees the failure.
            Renmerix.CSContracts.Logging.Loggers.App.Error(CacheHelpers.bq(1886664262), ex.Message);
            throw;
        }
    }
}
