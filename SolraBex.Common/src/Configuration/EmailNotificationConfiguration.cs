namespace SolraBex.Common.Configuration;

using Newtonsoft.Json;

/// <summary>
/// Settings for failure e-mails, read and written as the "email" object of the configuration file.
/// </summary>
public class EmailNotificationConfiguration
{
    private bool useSsl;
    /// <summary>
    /// Defaults to port 25 when the file gives no "smtp_port".
    /// </summary>
    private int smtpPort = 25;
    private string? smtpServerAddress;

    private string? sendTo;

    /// <summary>
    /// Default subject prefix; a file value replaces it, and an explicit null clears it.
    /// </summary>
    private string notificationSubjectPrefix = "[Renmerix] ";

    public EmailNotificationConfiguration()
    {
    }
/// <summary>
/// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
/// </summary>
    [JsonProperty("use_ssl")]
    public bool UseSSL
    {
        get
        {
            return this.useSsl;
        }

        set
        {
            this.useSsl = value;
        }
    }
/// <summary>
/// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
/// </summary>
    [JsonProperty("smtp_port")]
    public int SmtpPort
    {
        get
        {
            return this.smtpPort;
        }

        set
        {
            this.smtpPort = value;
        }
    }
/// <summary>
/// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
/// </summary>
    [JsonProperty("smtp_address")]
    public string? SmtpServerAddress
    {
        get
        {
            return this.smtpServerAddress;
        }

        set
        {
            this.smtpServerAddress = value;
        }
    }
/// <summary>
/// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
/// </summary>
    [JsonProperty("send_to")]
    public string? SendTo
    {
        get
        {
            return this.sendTo;
        }

        set
        {
            this.sendTo = value;
        }
    }
/// <summary>
/// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
/// </summary>
    [JsonProperty("subject_prefix")]
    public string SubjectPrefix
    {
        get
        {
            return this.notificationSubjectPrefix;
        }

        set
        {
            this.notificationSubjectPrefix = value;
        }
    }
}
