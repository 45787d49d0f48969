// Stand-in for the outside Renmerix.Engine.Email sender: it hands the message on to System.Net.Mail.SmtpClient.
using System.Net;
using System.Net.Mail;
using Renmerix.CSContracts;
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.Network;

namespace Renmerix.Engine.Email
{
    public partial class EmailAttachment
    {
        public EmailAttachment(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    public partial class EmailMsg
    {
        public EmailMsg(string to, string cc, string bcc, string subject, string body, bool isHtml, EmailAttachment[] attachments)
        {
            To = to;
            Cc = cc;
            Bcc = bcc;
            Subject = subject;
            Body = body;
            IsHtml = isHtml;
            Attachments = attachments;
        }

        public string To { get; }
        public string Cc { get; }
        public string Bcc { get; }
        public string Subject { get; }
        public string Body { get; }
        public bool IsHtml { get; }
        public EmailAttachment[] Attachments { get; }
    }

    public partial class EmailConnectorChoice
    {
        public EmailConnectorChoice(EmailDataConnector connector)
        {
            Connector = connector;
        }

        public EmailDataConnector Connector { get; }
    }

    public static partial class Send
    {
        public static EmailConnectorChoice CreateConnectorChoice(EmailDataConnector connector)
        {
            return new EmailConnectorChoice(connector);
        }

        public static Task SendAsync(EmailMsg message, EmailDataConnector connector, ISslCertificateValidator validator, CancellationToken token)
        {
            return SendAsync(message, CreateConnectorChoice(connector), validator, token);
        }

        public static async Task SendAsync(EmailMsg message, EmailConnectorChoice choice, ISslCertificateValidator validator, CancellationToken token)
        {
            var connector = choice.Connector;
            using var client = new SmtpClient(connector.SmtpServerAddress, connector.SmtpPort)
            {
                EnableSsl = connector.SmtpEncryption == EmailEncryption.Ssl,
                Credentials = new NetworkCredential(connector.LoginEmail, connector.Password, connector.Domain),
            };
            using var mail = new MailMessage
            {
                From = new MailAddress(connector.IsAccountSender ? connector.LoginEmail : connector.SenderEmail),
                Subject = message.Subject,
                Body = message.Body,
                IsBodyHtml = message.IsHtml,
            };
            AddAddresses(mail.To, message.To);
            AddAddresses(mail.CC, message.Cc);
            AddAddresses(mail.Bcc, message.Bcc);
            foreach (var attachment in message.Attachments)
            {
                mail.Attachments.Add(new Attachment(attachment.FileName));
            }

            await client.SendMailAsync(mail, token);
        }

        private static void AddAddresses(MailAddressCollection target, string addresses)
        {
            foreach (var address in (addresses ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                target.Add(address);
            }
        }
    }
}
