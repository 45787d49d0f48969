/*
 * Holds the program's settings as an object whose properties map to snake_case JSON keys, with
 * defaults set by field initializers. AddFromFileIfExists overlays a JSON file onto the current
 * instance, and AddFromCommandLine may call it and then set the license key path from parsed run
 * options. Both return the same instance, so calls chain, and each later source overwrites the
 * values an earlier one set. Save serializes the object with the same jsonSettings used for
 * loading, so files it writes read back the same way.
 */
namespace SolraBex.Common.Configuration;

using global::System;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Text;

using Renmerix.CSContracts.Util;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

using SolraBex.Common.RunOptions;

public class ProgramConfiguration
{
    private string? fileRepoPath;

    private string? dataTypesMapPath;

    private string? serverUrl;
    /// <summary>
    /// Stays "Body" unless a loaded file supplies server_space.
    /// </summary>
    private string serverSpace = "Body";

    private bool useServerLink;

    private string? licenseKeyPath;

    private ProjectFailureNotifierType projectErrorNotifier;

    private string? productId;

    /// <summary>
    /// The nested configurations start non-null, so PopulateObject fills the existing instances. A
    /// file giving only an email address keeps the default smtp port of 25.
    /// </summary>
    private WebhookNotificationConfiguration webhookConfig = new WebhookNotificationConfiguration();
    private EmailNotificationConfiguration emailConfig = new EmailNotificationConfiguration();

    /// <summary>
    /// NullValueHandling.Ignore works both ways: null properties are left out when saving, and a
    /// JSON null on load does not overwrite the current value.
    /// </summary>
    private readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.None,
        Formatting = Formatting.Indented,
        Converters =
        {
            new StringEnumConverter
            {
                // Enum values are read and written as camelCase strings rather than numbers.
                NamingStrategy = new CamelCaseNamingStrategy
                {
                }
            }
        },
        NullValueHandling = NullValueHandling.Ignore
    };

    public ProgramConfiguration()
    {
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("repo_path")]
    public string? FileRepositoryPath
    {
        get
        {
            return this.fileRepoPath;
        }

        set
        {
            this.fileRepoPath = value;
        }
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("datatypes_path")]
    public string? DataTypesMapPath
    {
        get
        {
            return this.dataTypesMapPath;
        }

        set
        {
            this.dataTypesMapPath = value;
        }
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("server_url")]
    public string? ServerUrl
    {
        get
        {
            return this.serverUrl;
        }

        set
        {
            this.serverUrl = value;
        }
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("server_space")]
    public string ServerSpace
    {
        get
        {
            return this.serverSpace;
        }

        set
        {
            this.serverSpace = value;
        }
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("use_server_link")]
    public bool UseServerLink
    {
        get
        {
            return this.useServerLink;
        }

        set
        {
            this.useServerLink = value;
        }
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("license_key_path")]
    public string? LicenseKeyPath
    {
        get => this.licenseKeyPath;
        set => this.licenseKeyPath = value;
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("notification_on_error")]
    public ProjectFailureNotifierType ProjectFailureNotifier
    {
        get => this.projectErrorNotifier;
        set => this.projectErrorNotifier = value;
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("webhook")]
    public WebhookNotificationConfiguration WebhookConfig
    {
        get => this.webhookConfig;
        set => this.webhookConfig = value;
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("email")]
    public EmailNotificationConfiguration EmailConfig

    {
        get => this.emailConfig;
        set => this.emailConfig = value;
    }

    /// <summary>
    /// key entry for Newtonsoft.Json serialization in SolraBex.Common.Configuration.ProgramConfiguration
    /// </summary>
    [JsonProperty("productId")]
    public string? ProductID
    {
        get => this.productId;
        set => this.productId = value;
    }

    /// <summary>
    /// The import file is loaded before the license key is applied, so a license key given on the
    /// command line wins over license_key_path from that file.
    /// </summary>
    public ProgramConfiguration AddFromCommandLine(CommonRunOptions source)
    {
        if (!string.IsNullOrWhiteSpace(source.ImportConfigFileName))
        {
            this.AddFromFileIfExists(source.ImportConfigFileName);
        }

        if (!string.IsNullOrWhiteSpace(source.LicenseKeyFileName))
        {
            this.LicenseKeyPath = source.LicenseKeyFileName;
        }

        return this;
    }

    public ProgramConfiguration AddFromFileIfExists(string filename)
    {
        // A missing file is not an error; the instance is returned unchanged. File.Exists also
        // returns false for a null or empty path.
        if (!File.Exists(filename))
        {
            return this;
        }

        // Only keys present in the file are assigned; every other property keeps its current
        // value.
        JsonConvert.PopulateObject(File.ReadAllText(filename), this, this.jsonSettings);

        return this;
    }

    /// <returns>false when the configuration could not be written</returns>
    public bool Save(string target)
    {
        // The JSON is written to a separate file first, and the target is only replaced once that
        // write has finished.
        var tempFileName = FileSystemUtil.GetRandomFileName(string.Empty, true);

        try
        {
            var asJson = JsonConvert.SerializeObject(this, this.jsonSettings);

            var asBytes = Encoding.UTF8.GetBytes(asJson);

            // WriteThrough asks the operating system to write straight through its cache to the
            // disk.
            using (var file = File.Create(tempFileName, 1024, FileOptions.WriteThrough))
            {
                file.Write(asBytes, 0, asBytes.Length);
            }

            // Overwrite is true, so an existing target is replaced. If serialization or the
            // temporary write throws, the copy never runs and the target keeps its old content.
            File.Copy(tempFileName, target, true);
            return true;
        }
        catch (Exception e)
        {
            // Failures are printed, and the caller is told the save failed.
            Console.WriteLine("Failed to Save Configuration:" + e);
            // Any exception is caught here, so callers must check the returned value rather than
            // catch errors.
            return false;
        }
        finally
        {
            // Ensure the temporary file is deleted
            if (File.Exists(tempFileName))
            {
                // Runs on success and on failure, so the temporary file is removed either way.
                File.Delete(tempFileName);
            }
        }
    }
}
