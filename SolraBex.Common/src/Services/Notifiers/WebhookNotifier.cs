/*
 * Posts a failure notification to the configured webhook URL. RenderTemplate copies the configured
 * template and replaces every token placeholder with its escaped value. Notify chooses a content
 * type from the same escaping setting and sends the rendered body. A failed status surfaces as an
 * exception rather than being logged here.
 */
using System.Net.Http.Headers;
using System.Text;
using Renmerix.CSContracts.Logging;
using SolraBex.Common.Configuration;
using Newtonsoft.Json;

namespace SolraBex.Common.Services.Notifiers
{
    public class WebhookNotifier : FailureNotifier
    {
        private readonly ProgramConfiguration configuration;
        /// <summary>
        /// One HttpClient per notifier instance, reused across Notify calls; it is protected, so
        /// subclasses can swap it.
        /// </summary>
        protected HttpClient _client;

        public WebhookNotifier(ProgramConfiguration configuration)
        {
            this.configuration = configuration;
            _client = new HttpClient();
        }

        public override ProjectFailureNotifierType NotifierType => ProjectFailureNotifierType.Webhook;

        public override string RenderTemplate(string template, NotificationDigest digest)
        {
            // Tokens are materialized once so each value is computed only a single time per
            // render; Records holds every token the default template uses, SubstituteTokens the rest.
            var substitutedTokens = digest.Records.Concat(digest.SubstituteTokens()).ToArray();

            var rendered = new StringBuilder(template);
            // StringBuilder.Replace swaps every occurrence. If a token appears twice in the list,
            // only its first value takes effect, because its placeholder is gone by the time the
            // second pair is applied.
            foreach (var (token, tokenValue) in substitutedTokens)
            {
                rendered.Replace(NotificationDigest.GetTokenId(token), ApplyEscaping(tokenValue, token));
            }
            return rendered.ToString();
        }

        private string ApplyEscaping(string substitutedValue, NotificationToken token)
        {
            // ErrorsAsArray and ErrorsAsXmlArray are already escaped
            if (token == NotificationToken.ErrorsAsArray || token == NotificationToken.ErrorsAsXmlArray)
            {
                return substitutedValue;
            }

            var escaping = configuration.WebhookConfig.Escaping;
            switch (escaping)
            {
                case TemplateEscaping.Json:
                    var escaped = JsonConvert.ToString(substitutedValue);
                    // JsonConvert.ToString returns a quoted JSON string literal, so the outer
                    // quotes are removed and only the escaped inner text goes into the template,
                    // which supplies its own quotes. For example, a"b becomes "a\"b" and then
                    // a\"b.
                    return (escaped.Length >= 2) ? escaped.Substring(1, escaped.Length - 2) : escaped;

                case TemplateEscaping.XML:
                    // Replaces <, >, &, " and ' with XML entities.
                    return System.Security.SecurityElement.Escape(substitutedValue);

                default:
                    // Any other escaping setting inserts values unchanged.
                    return substitutedValue;
            }
        }

        /// <summary>
        /// The content type follows the configured escaping, so the body declaration matches the
        /// template format; the UTF-8 encoding adds the charset. Non-success responses throw HttpRequestException to the caller.
        /// </summary>
        public override async Task Notify(NotificationDigest digest, CancellationToken token)
        {
            var contentTypeAndMediaType = String.Empty;
            var escaping = configuration.WebhookConfig.Escaping;
            switch (escaping)
            {
                case TemplateEscaping.Json:
                    contentTypeAndMediaType = "application/json";
                    break;

                case TemplateEscaping.XML:
                    contentTypeAndMediaType = "application/xml";
                    break;

                default:
                    contentTypeAndMediaType = "text/plain";
                    break;
            }

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, configuration.WebhookConfig.WebhookUrl)
            {
                Content = new StringContent(
                    RenderTemplate(configuration.WebhookConfig.NotificationTemplate, digest),
                    Encoding.UTF8,
                    contentTypeAndMediaType)
            };

            // ResponseHeadersRead lets the call finish once headers arrive, without buffering the
            // body. The using block disposes the response after its status is checked.
            using (var responseMessage = await _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
            {
                responseMessage.EnsureSuccessStatusCode();
            }
        }
    }
}
