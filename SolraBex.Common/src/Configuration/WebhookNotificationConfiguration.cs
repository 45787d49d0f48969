namespace SolraBex.Common.Configuration;

using Newtonsoft.Json;

/// <summary>
/// Failure webhook settings, stored as the "webhook" object of the configuration file.
/// </summary>
public class WebhookNotificationConfiguration
{
    /// <summary>
    /// Default body with {NAME} placeholders that are filled in when a notification is sent.
    /// </summary>
    public const string DefaultWebhookTemplate = "{\r\ncomputerName: \"{COMPUTER_NAME}\",\r\ntimestamp: \"{TIMESTAMP_UTC}\",\r\nuser: \"{ACCOUNT}\",\r\nargs:\"{COMMAND_LINE_ARGUMENTS}\",\r\nerrors: {ERRORS_AS_ARRAY}\r\n}";

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("webhook_url")]
    public string WebhookUrl
    {
        get => this.webhookUrl;
        set => this.webhookUrl = value;
    }
    private string webhookUrl = string.Empty;

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("template_escaping_mode")]
    public TemplateEscaping Escaping
    {
        get => this.templateEscapingMode;
        set => this.templateEscapingMode = value;
    }
    /// <summary>
    /// Left at the enum's default value when the file omits "template_escaping_mode".
    /// </summary>
    private TemplateEscaping templateEscapingMode;

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("template")]
    public string NotificationTemplate
    {
        get => this.notificationTemplate;
        set => this.notificationTemplate = value;
    }
    private string notificationTemplate = DefaultWebhookTemplate;
}
