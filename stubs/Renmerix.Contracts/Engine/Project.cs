// Stand-in for the outside project model and engine (Renmerix.CSContracts.Project/Module, Renmerix.Engine):
// the engine is not rebuilt; this plain stand-in reads the project file and lets the project's code run.
using System.IO;
using System.Net;
using Renmerix.CSContracts.Database;
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.MutableStates;

namespace Renmerix.CSContracts
{
    public partial class Module
    {
        public Module(string name)
        {
            Name = name;
        }

        public bool ParametersEvaluated { get; set; }
    }

    public partial class Project
    {
        public DataTypesMap DataTypesMap { get; set; }

        public Module StartModule { get; private set; }

        public void ReadFile(string fileName)
        {
            ReadFile(fileName, false);
        }

        /// <summary>
        /// Reads the project file; the stand-in knows one module per project, named after the file.
        /// </summary>
        public string[] ReadFile(string fileName, bool allowPartialLoad)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("Project file not found", fileName);
            }

            FilePath = Path.GetFullPath(fileName);
            Modules.Clear();
            StartModule = new Module(Path.GetFileNameWithoutExtension(fileName));
            Modules.Add(StartModule);
            return Array.Empty<string>();
        }
    }
}

namespace Renmerix.CSContracts.Documentation
{
    public static partial class DocumentGenerator
    {
        /// <summary>
        /// Writes "&lt;project&gt;.html" beside the project file, listing the modules that ran.
        /// </summary>
        public static string GenerateHtml(Project project, DataConnectorCollection dataConnectors, IReadOnlyList<Module> outputs, string? outputFileName)
        {
            var target = outputFileName ?? project.FilePath + ".html";
            var items = string.Concat(outputs.Select(m => $"<li>{WebUtility.HtmlEncode(m.Name)}</li>"));
            File.WriteAllText(target, $"<html><body><h1>{WebUtility.HtmlEncode(Path.GetFileName(project.FilePath))}</h1><ul>{items}</ul></body></html>");
            return target;
        }
    }
}

namespace Renmerix.Engine
{
    using Renmerix.CSContracts;

    public static partial class Parameters
    {
        public static void EvaluateInModule(Module module)
        {
            module.ParametersEvaluated = true;
        }
    }

    public static partial class ModelServices
    {
        public static IReadOnlyList<Module> RunSequenceOfModules(Project project)
        {
            return project.Modules.ToArray();
        }
    }

    public partial class Model
    {
        public Model(Module startModule)
        {
            StartModule = startModule;
        }

        public Module StartModule { get; }
    }

    public static partial class FeatureFlags
    {
        public static bool UseLegacyCsvParser { get; set; }
    }

    public enum ParameterValueType
    {
        Auto,
    }

    public enum ParameterAssignMode
    {
        Override,
    }

    public partial class AssignedParameter
    {
        public AssignedParameter(string name, string value, ParameterValueType valueType, ParameterAssignMode mode)
        {
            Name = name;
            Value = value;
            ValueType = valueType;
            Mode = mode;
        }

        public string Name { get; }
        public string Value { get; }
        public ParameterValueType ValueType { get; }
        public ParameterAssignMode Mode { get; }
    }

    public partial class RunEnv
    {
        public RunEnv(ISharedMemoryShim sharedMemory)
        {
            SharedMemory = sharedMemory;
        }

        public ISharedMemoryShim SharedMemory { get; }
    }

    public abstract partial class EngineClient
    {
        public static EngineClient NewCLW(RunEnv env)
        {
            return new CLW(env);
        }

        public sealed class CLW : EngineClient
        {
            public CLW(RunEnv item)
            {
                Item = item;
            }

            public RunEnv Item { get; }
        }
    }

    public abstract partial class ServerLinkType
    {
        public static ServerLinkType None { get; } = new NoneCase();

        public static ServerLinkType NewConnectionFactory(Renmerix.DataDrivers.RenmerixServer.ServerSpaceConnectionFactory factory)
        {
            return new ConnectionFactory(factory);
        }

        private sealed class NoneCase : ServerLinkType
        {
        }

        public sealed class ConnectionFactory : ServerLinkType
        {
            public ConnectionFactory(Renmerix.DataDrivers.RenmerixServer.ServerSpaceConnectionFactory item)
            {
                Item = item;
            }

            public Renmerix.DataDrivers.RenmerixServer.ServerSpaceConnectionFactory Item { get; }
        }
    }
}
