// Stand-in for the outside Renmerix.CSContracts.DataConnectors, .Database, .MutableStateProvider and
// .MutableStates types: called members only.
using System.IO;

namespace Renmerix.CSContracts.DataConnectors
{
    public partial class DataConnectorCollection : List<object>
    {
        public DataConnectorCollection()
        {
        }

        public DataConnectorCollection Clone()
        {
            var clone = new DataConnectorCollection();
            clone.AddRange(this);
            return clone;
        }
    }

    /// <summary>
    /// An empty collection that records why the connectors could not be loaded.
    /// </summary>
    public partial class FaultedDataConnectorCollection : DataConnectorCollection
    {
        public FaultedDataConnectorCollection(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; }
    }

    public partial class EmailDataConnector
    {
        public string SmtpServerAddress { get; set; }
        public EmailEncryption SmtpEncryption { get; set; }
        public int SmtpPort { get; set; }
        public string LoginEmail { get; set; }
        public bool IsAccountSender { get; set; }
        public string SenderEmail { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
    }
}

namespace Renmerix.CSContracts.Database
{
    /// <summary>
    /// Maps source data types to target ones, read from a text file of "source=target" lines.
    /// </summary>
    public partial class DataTypesMap
    {
        public const string DefaultDataTypesMapFilename = "DataTypesMap.txt";

        public Dictionary<string, string> Mappings { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void ReadFile(string fileName, string path)
        {
            foreach (var line in File.ReadAllLines(fileName))
            {
                var separator = line.IndexOf('=');
                if (separator > 0)
                {
                    Mappings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }
    }

    public static partial class DataTypesMapStorage
    {
        public static DataTypesMap Current { get; private set; }

        public static void StoreDataTypesMap(DataTypesMap map)
        {
            Current = map;
        }
    }
}

namespace Renmerix.CSContracts.Database.MSSQL
{
    public static partial class ProjectProvider
    {
        public const string RenmerixSaxProjectExtension = ".renmerix";
    }
}

namespace Renmerix.CSContracts.MutableStates
{
    public partial interface ISharedMemoryShim
    {
    }
}

namespace Renmerix.CSContracts.MutableStateProvider
{
    public abstract partial class MutableStateProviderBase
    {
    }

    /// <summary>
    /// Keeps mutable state in memory only, attached to no repository.
    /// </summary>
    public partial class DetachedMutableStateProvider : MutableStateProviderBase
    {
        private DetachedMutableStateProvider()
        {
        }

        public static DetachedMutableStateProvider New()
        {
            return new DetachedMutableStateProvider();
        }
    }
}
