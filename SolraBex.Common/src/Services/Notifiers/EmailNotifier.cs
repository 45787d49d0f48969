/*
 * Builds an HTML failure report from a NotificationDigest and emails it over SMTP. Notify first
 * checks that an SMTP host is configured, renders the body through RenderTemplate, loads the
 * account credentials from the vault, then builds a connector and a message from the configuration
 * and credentials and passes both to Send.SendAsync together with the SSL validator. The
 * configuration, vault and validator are set once in the constructor and shared by every call.
 * Each failed check throws, and send errors are logged before being rethrown.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.Logging;
using Renmerix.CSContracts.Network;
using Renmerix.Engine.Email;
using SolraBex.Common.Configuration;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace SolraBex.Common.Services.Notifiers
{
	/// <summary>
	/// Email failure notifier for sending emails via SMTP
	/// </summary>
	class EmailNotifier : FailureNotifier
	{
		public override ProjectFailureNotifierType NotifierType => ProjectFailureNotifierType.Email;

		readonly ProgramConfiguration _configuration;

		readonly IDesktopCredentialVault _credentialVault;

		readonly ISslCertificateValidator _sslManager;

		/// <summary>
		/// Creates new instance of EmailNotifier
		/// </summary>
		/// <param name="configuration">Service configuration</param>
		/// <param name="credentialVault">Credential vault for email account instance</param>
		/// <param name="sslManager">SSL certificate validation manager</param>
		public EmailNotifier(ProgramConfiguration configuration, IDesktopCredentialVault credentialVault, ISslCertificateValidator sslManager)
		{
			_configuration = configuration;
			_credentialVault = credentialVault;
			_sslManager = sslManager;
		}

		/// <summary>
		/// The header opens the document and body and holds the table styling, while HtmlFooter
		/// closes both, so rendered content must sit between the two.
		/// </summary>
		const string HtmlHeader = @"
<!doctype html>
<html>
<head>
<style type=""text/css"">
body {
    font-family: open sans,helvetica neue,helvetica,arial,sans-serif;
}
th.row {
width: 50%;
}
table {
    border-collapse: collapse;
    margin: 25px 0;
    min-width: 400px;
    box-shadow: 0 0 20px rgba(0, 0, 0, 0.15);
}
table thead tr {
    background-color: #0892d9;
    color: #ffffff;
    text-align: left;
}
table tbody tr {border-bottom: 1px solid #dddddd;}
table tbody tr:nth-of-type(even) {background-color: #f3f3f3;}
table tbody tr:last-of-type {border-bottom: 2px solid #009879;}
.blk{
font-family: monospace;
background-color:#eee;
border-radius:3px;
}
    </style>
</head>
<body>";

		const string HtmlFooter = "</body></html>";

		/// <summary>
		/// Renders the message body for the email notification
		/// </summary>
		/// <param name="template">Not applicable</param>
		/// <param name="digest">Objects containing runtime errors</param>
		/// <returns>A string with email message HTML body</returns>
		public override string RenderTemplate(string template, NotificationDigest digest)
		{
			StringBuilder html = new StringBuilder();
			html.Append(HtmlHeader);
			html.Append("<p>");
			// The project path and arguments are HTML-encoded, and null is shown as empty. The
			// noun depends on the count: 1 gives "error", 3 gives "errors", and 0 also gives
			// "error" because only counts above 1 use the plural.
			html.Append("Task <span class='blk'>" + HttpUtility.HtmlEncode(digest.ProjectPath ?? string.Empty) +
						"</span>, " + string.Format("arguments <span class='blk'>{0}</span> failed with {1} ",
						HttpUtility.HtmlEncode(digest.CommandLineArguments ?? string.Empty), digest.Errors.Count) +
						((digest.Errors.Count > 1) ? "errors" : "error") + ":");
			html.Append("</p>");
			html.Append("<p>");
			html.Append("<table>");
			html.Append("<thead><tr><th class=\"row\">Error description</th><th class=\"row\">Error location</th></tr></thead>");
			html.Append("<tbody>");
			foreach (var error in digest.Errors)
			{
				// The location is encoded once and reused for the error's own row and for each of
				// its detail rows.
				var errorLocation = HttpUtility.HtmlEncode(error.Location?.Description ?? string.Empty);
				html.AppendFormat("<tr><td><b>{0}</b></td><td>{1}</td></tr>", HttpUtility.HtmlEncode(error.Message),
					errorLocation);
				// Null inner messages count as none, so the Details row appears only when at least
				// one inner message exists.
				var innerMessages = error.InnerMessages ?? Array.Empty<string>();
				if (innerMessages.Any())
				{
					html.AppendFormat("<tr><td>Details:</td><td>&nbsp;</td></tr>");
					foreach (var message in innerMessages)
					{
						html.AppendFormat("<tr><td><b>{0}</b></td><td>{1}</td></tr>", 
							HttpUtility.HtmlEncode(message), errorLocation);

					}
				}
			}
			html.Append("</tbody>");
			html.Append("</table>");
			html.Append("</p>");
			html.Append(HtmlFooter);
			return html.ToString();
		}

		/// <summary>
		/// Sends an email with a specified token
		/// </summary>
		/// <param name="digest">Objects containing runtime errors</param>
		/// <param name="token">Cancelation token</param>
		/// <returns>A task completes when the operation completes</returns>
		public override async Task Notify(NotificationDigest digest, CancellationToken token)
		{
			// The host is checked before rendering or loading credentials, so a missing host fails
			// without touching the vault.
			if (string.IsNullOrWhiteSpace(_configuration.EmailConfig.SmtpServerAddress))
			{
				throw new Exception("SMTP host not specified");
			}

			// RenderTemplate never reads its template argument, so null is passed.
			var msgBody = RenderTemplate(null /*not applicable*/, digest);
			var subject = _configuration.EmailConfig.SubjectPrefix + " Project run failed";
			var emailAccountCreds = _credentialVault.LoadGlobalCredentialRecord<EmailNotificationCredentials>(EmailNotificationCredentials.VaultRecordId, "solrabex-email");
			// A missing record, or a blank account or password, stops the send with an exception;
			// the domain is not checked and may be empty.
			if (string.IsNullOrWhiteSpace(emailAccountCreds?.Account) || string.IsNullOrWhiteSpace(emailAccountCreds?.Password))
			{
				throw new Exception("Email account credentials (account/password) not specified");
			}

			// The account serves as both the login and the sender address. UseSSL selects SSL
			// encryption, and otherwise none is used.
			var connection = new EmailDataConnector
			{
				SmtpServerAddress = _configuration.EmailConfig.SmtpServerAddress,
				SmtpEncryption = _configuration.EmailConfig.UseSSL ? EmailEncryption.Ssl: EmailEncryption.None,
				SmtpPort = _configuration.EmailConfig.SmtpPort,
				LoginEmail = emailAccountCreds?.Account,
				IsAccountSender = true,
				SenderEmail = emailAccountCreds?.Account,
				Domain = emailAccountCreds?.Domain,
				Password = emailAccountCreds?.Password
			};
			// The message goes only to the configured SendTo address, with no copies and no
			// attachments, and it is flagged as HTML to match the rendered body.
			var message = new EmailMsg(to: _configuration.EmailConfig.SendTo, cc: string.Empty, bcc: string.Empty,
				subject: subject,
				body: msgBody, isHtml: true, Array.Empty<EmailAttachment>());
			try
			{
				await Send.SendAsync(message, connection, _sslManager, token);
			}
			catch(Exception exception)
			{
				// Only the exception message is logged. The bare throw rethrows the original
				// exception with its stack trace, so the caller still sees the failure.
				Loggers.App.Error("Email notification failed: {ErrorMessage}", exception.Message);
				throw;
			}
		}
	}
}
