/*
 * Checks a configuration object and lazily yields one human-readable message per problem found,
 * without throwing or stopping at the first problem. The product and license checks always run.
 * The storage checks depend on UseServerLink: they look for a local repository file when it is
 * false, and for a server URL and space when it is true. The notifier type then picks the email or
 * webhook checks, and only the email branch reads the credentials container that either
 * constructor stores.
 */
using System;
using System.Collections.Generic;
using SolraBex.Common.Configuration;

namespace SolraBex.Common.Services
{
    /// <summary>
    /// Validates a <see cref="Configuration.Configuration"/>, returning problems. The creator of the configuration can then
    /// decide what to do with these problems.
    /// </summary>
    public partial class ConfigurationValidator : IConfigurationValidator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="globalInformation"></param>
        public ConfigurationValidator(IGlobalCredentialsContainer globalInformation)
        {
            // The injected container lets callers supply their own credentials source instead of
            // the default lookup used by the parameterless constructor.
            _globalInformation = globalInformation;
        }

        /// <summary>
        /// Parameterless constructor; uses default types injection
        /// </summary>
        public ConfigurationValidator()
        {
            _globalInformation = Services.GlobalCredentialsContainer.LoadDefaultContainer();
        }

        /// <summary>
        /// Validates the given configuration, yielding friendly problems.
        /// </summary>
        /// <param name="configInstance"></param>
        /// <returns></returns>
        public IEnumerable<string> Validate(SolraBex.Common.Configuration.Configuration configInstance)
        {
            // Because this method is an iterator, none of these checks run until the caller
            // enumerates the result, so a null configuration fails at enumeration rather than at
            // the call. An empty sequence means no problems were found.
            if(string.IsNullOrWhiteSpace(configInstance.ProductID))
            {
                yield return "ProductID is a required argument";
            }
            // A missing explicit path is acceptable when the file already exists at the default
            // location; a whitespace-only path counts as missing here.
            if(string.IsNullOrWhiteSpace(configInstance.LicenseKeyPath) && !System.IO.File.Exists(PathService.DefaultLicenseKeyPath))
            {
                yield return "LicenseKeyPath is a required argument, or else the license key file must be in " + PathService.DefaultLicenseKeyPath;
            }
            if(configInstance.UseServerLink == false)
            {
                // IsNullOrEmpty, unlike the ProductID and license checks, lets a whitespace-only
                // repository path count as set.
                if(string.IsNullOrEmpty(configInstance.FileRepositoryPath) && !System.IO.File.Exists(PathService.DefaultRepoPath))
                {
                    yield return "FileRepositoryPath is a required argument, or else the repo file must be in " + PathService.DefaultRepoPath;
                }
            }
            else
            {
                if(string.IsNullOrEmpty(configInstance.ServerUrl))
                {
                    yield return "ServerUrl was not set";
                }
                if(string.IsNullOrEmpty(configInstance.ServerSpace))
                {
                    yield return "The selected ServerSpace does not exist";
                }
            }
            // Notifier values without a matching case add no messages.
            switch (configInstance.ProjectFailureNotifier)
            {
                case ProjectFailureNotifierType.Email:
                    // Mail.
                    if(string.IsNullOrWhiteSpace(configInstance.EmailConfig.SmtpServerAddress))
                    {
                        yield return "The route to the email service is not specified; the request to send mail can't be serviced";
                    }
                    var emailCredentials = _globalInformation.LoadGlobalCredentialRecord<EmailNotificationCredentials>(
                                    Configuration.CredentialsRegistry.MCARegistryKey,
                                    EmailNotificationCredentials.CredentialsRegistrySection);
                    // With no stored record there is no account to inspect, so the break below
                    // leaves the switch and skips the Account check; a missing record yields one
                    // message, not two.
                    if(emailCredentials == null)
                    {
                        yield return "Provider account credentials are not established. Use SolraBexInstaller.exe /setemailaccount to remedy this.";
                        break;
                    }
                    if(string.IsNullOrWhiteSpace(emailCredentials.Account))
                    {
                        yield return "The email account is not defined; emailing can't be serviced";
                    }
                    break;
                case ProjectFailureNotifierType.Webhook:
                    if(string.IsNullOrEmpty(configInstance.WebhookConfig.WebhookUrl))
                    {
                        yield return "WebhookUrl was not specified";
                    }
                    else
                    {
                        if(System.Uri.IsWellFormedUriString(configInstance.WebhookConfig.WebhookUrl, UriKind.Absolute) == false)
                        {
                            yield return string.Format("The given webhook URL is not well formed; it must contain a protocol like https, followed by an address, like http://domain.com/path/subpath?query. Credentials are not allowed in the string. The value was {0}", configInstance.WebhookConfig.WebhookUrl);
                        }
                    }

                    // The template is checked regardless of the URL outcome, so a webhook
                    // configuration can yield up to two messages.
                    if(string.IsNullOrEmpty(configInstance.WebhookConfig.NotificationTemplate))
                    {
                        yield return "A notification body (template) has not been specified for the Webhook POST request";
                    }
                    break;
                case ProjectFailureNotifierType.None:
                    break;
            }
        }

        /// <summary>
        /// Set by both constructors and read only in the Email branch of Validate.
        /// </summary>
        private IGlobalCredentialsContainer _globalInformation;
    }
}
