// Stand-in for the outside Renmerix.CSContracts enums and the namespaces the project imports: called members only.
namespace Renmerix.CSContracts
{
    public enum EmailEncryption
    {
        None,
        Ssl,
    }

    public enum SessionConsumer
    {
        CmdlineApp,
    }
}

namespace Renmerix.CSContracts.FilePaths { internal static class FilePathsNamespace { } }
namespace Renmerix.CSContracts.Resources { internal static class ResourcesNamespace { } }
namespace Renmerix.CSContracts.Reports { internal static class ReportsNamespace { } }
namespace Renmerix.CSContracts.Execution { internal static class ExecutionNamespace { } }
namespace Renmerix.Resources { internal static class ResourcesNamespace { } }
namespace Renmerix.FSContracts { internal static class FSContractsNamespace { } }
