// Stand-in for the outside Renmerix.Engine.RunSession: the engine is not rebuilt; a session reports that
// its start module ran and ends successfully, so the project's code around it can run.
using Microsoft.FSharp.Core;
using Renmerix.CSContracts.Database;
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.MutableStateProvider;
using Renmerix.CSContracts.Network;

namespace Renmerix.Engine.RunSession
{
    public partial interface IRunSessionInputContainerBuilder
    {
    }

    public enum DatasetCacheMode
    {
        NoCache,
        OnlyLast,
    }

    public partial class RunSessionProgress<T>
    {
        public RunSessionProgress(T args)
        {
            Args = args;
        }

        public T Args { get; }
    }

    public partial class RunProjectStatusEventArgs : EventArgs
    {
        public RunProjectStatusEventArgs(string status)
        {
            Status = status;
        }

        public string Status { get; }
    }

    public partial class RunActionCompletedEventArgs : EventArgs
    {
        public RunActionCompletedEventArgs(string actionName, Warning[] warnings)
        {
            ActionName = actionName;
            Warnings = warnings;
        }

        public string ActionName { get; }

        public Warning[] Warnings { get; }
    }

    public partial class ProgressProviders
    {
        public FSharpOption<IProgress<RunSessionProgress<RunProjectStatusEventArgs>>> OnStatusUpdated { get; set; }

        public FSharpOption<IProgress<RunSessionProgress<RunActionCompletedEventArgs>>> OnActionCompleted { get; set; }
    }

    public partial class CreateRunSessionCommand
    {
        public Model Model { get; set; }
        public DataConnectorCollection DataConnectors { get; set; }
        public DataTypesMap DataTypesMap { get; set; }
        public EngineClient Client { get; set; }
        public ServerLinkType ServerLink { get; set; }
        public MutableStateProviderBase MutableStateProvider { get; set; }
        public ISslCertificateValidator CertificateValidator { get; set; }
        public ProgressProviders ProgressProviders { get; } = new ProgressProviders();
        public DatasetCacheMode DatasetCacheMode { get; set; }
        public AssignedParameter[] AssignedParameters { get; set; } = Array.Empty<AssignedParameter>();
    }

    public static partial class CreateRunSessionCommandModule
    {
        public static CreateRunSessionCommand createDefault(Model model, DataConnectorCollection dataConnectors, DataTypesMap dataTypesMap, EngineClient client, ServerLinkType serverLink, MutableStateProviderBase mutableStateProvider, ISslCertificateValidator certificateValidator, FSharpOption<IRunSessionInputContainerBuilder> inputContainerBuilder)
        {
            return new CreateRunSessionCommand
            {
                Model = model,
                DataConnectors = dataConnectors,
                DataTypesMap = dataTypesMap,
                Client = client,
                ServerLink = serverLink,
                MutableStateProvider = mutableStateProvider,
                CertificateValidator = certificateValidator,
            };
        }
    }

    public partial class RunSession
    {
        public RunSession(CreateRunSessionCommand command)
        {
            Command = command;
        }

        public CreateRunSessionCommand Command { get; }
    }

    public static partial class RunSessionFactory
    {
        public static Task<Tuple<FSharpResult<RunSession, Error[]>, Warning[]>> create(CreateRunSessionCommand command)
        {
            var result = command.Model?.StartModule == null
                ? FSharpResult<RunSession, Error[]>.NewError(new[] { new Error("The project has no start module") })
                : FSharpResult<RunSession, Error[]>.NewOk(new RunSession(command));
            return Task.FromResult(Tuple.Create(result, Array.Empty<Warning>()));
        }
    }

    public abstract partial class RunSessionState
    {
        public sealed class Success : RunSessionState
        {
        }

        public sealed class Failure : RunSessionState
        {
            public Failure(Error[] item)
            {
                Item = item;
            }

            public Error[] Item { get; }
        }
    }

    public partial class RunSessionManager
    {
        public Task<RunSessionState> RunAsync(RunSession session)
        {
            var module = session.Command.Model.StartModule.Name;
            session.Command.ProgressProviders.OnStatusUpdated?.Value.Report(new RunSessionProgress<RunProjectStatusEventArgs>(new RunProjectStatusEventArgs($"Running module {module}")));
            session.Command.ProgressProviders.OnActionCompleted?.Value.Report(new RunSessionProgress<RunActionCompletedEventArgs>(new RunActionCompletedEventArgs(module, Array.Empty<Warning>())));
            return Task.FromResult<RunSessionState>(new RunSessionState.Success());
        }
    }
}
