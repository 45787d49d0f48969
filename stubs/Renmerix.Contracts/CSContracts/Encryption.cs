// Stand-in for the outside Renmerix.CSContracts.Encryption credential vault: it keeps its records as
// JSON in one file in the configured folder, so what one process saves the next one reads back.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renmerix.CSContracts.Encryption
{
    public partial record CredentialVaultConfiguration(string StorageFolder);

    public static partial class DesktopCredentialManager
    {
        public static CredentialVaultConfiguration DefaultConfiguration { get; } =
            new CredentialVaultConfiguration(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CredentialVault"));
    }

    public partial interface IDesktopCredentialVault
    {
        static IDesktopCredentialVault CreateInstance(CredentialVaultConfiguration configuration, string salt)
        {
            return new FileCredentialVault(Path.Combine(configuration.StorageFolder, salt + ".json"));
        }

        T? LoadGlobalCredentialRecord<T>(string recordId, string appId);

        void SaveGlobalCredentialRecord<T>(string recordId, T record, string appId);

        string? LoadUserPassword(string identity);

        string? LoadSpacePassword(string url, string space);

        void SaveSpacePassword(string url, string space, string password);
    }

    internal sealed class FileCredentialVault : IDesktopCredentialVault
    {
        private readonly string fileName;

        public FileCredentialVault(string fileName)
        {
            this.fileName = fileName;
        }

        public T? LoadGlobalCredentialRecord<T>(string recordId, string appId)
        {
            var record = Read()[$"global/{appId}/{recordId}"];
            return record == null ? default : record.ToObject<T>();
        }

        public void SaveGlobalCredentialRecord<T>(string recordId, T record, string appId)
        {
            Write($"global/{appId}/{recordId}", record == null ? null : JToken.FromObject(record));
        }

        public string? LoadUserPassword(string identity)
        {
            return (string?)Read()[$"user/{identity}"];
        }

        public string? LoadSpacePassword(string url, string space)
        {
            return (string?)Read()[$"space/{url}/{space}"];
        }

        public void SaveSpacePassword(string url, string space, string password)
        {
            Write($"space/{url}/{space}", password);
        }

        private JObject Read()
        {
            return File.Exists(fileName) ? JObject.Parse(File.ReadAllText(fileName)) : new JObject();
        }

        private void Write(string key, JToken? value)
        {
            var records = Read();
            if (value == null)
            {
                records.Remove(key);
            }
            else
            {
                records[key] = value;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(fileName)!);
            File.WriteAllText(fileName, records.ToString(Formatting.Indented));
        }
    }
}
