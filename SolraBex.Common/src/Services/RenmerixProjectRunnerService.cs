/*
 * Runs a project file described by command-line options and turns the outcome into a process exit
 * code. Run first calls LoadProject, which sets up data drivers and networking, checks the project
 * file and log folder, validates the license and data types map, then reads the project and loads
 * data connectors; a load failure comes back as a LoadedProject carrying an error code rather than
 * as an exception. Run then hands the options to the async dispatch service, which may end the
 * process, before ExecuteProject builds a run session through BuildRunSessionCommand and runs it.
 * Session errors, load failures with a message and thrown exceptions are logged and sent to the
 * configured failure notifier.
 */
using Microsoft.FSharp.Core;
using Renmerix.CSContracts;
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.Logging;
using Renmerix.CSContracts.MutableStateProvider;
using Renmerix.CSContracts.Network;
using Renmerix.CSContracts.Util;
using Renmerix.Engine;
using Renmerix.Engine.RunSession;
using Renmerix.FSContracts;
using SolraBex.Common.Configuration;
using SolraBex.Common.RunOptions;
using SolraBex.Common.Services.Notifiers;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SolraBex.Common.Services
{
    public partial class RenmerixProjectRunnerService : IRenmerixProjectRunnerService
    {
        /// <summary>
        /// InitializeDataTypesMap must succeed in LoadProject before BuildRunSessionCommand reads
        /// DataTypesMap from this provider.
        /// </summary>
        private readonly IDataTypesMapProvider _dataTypesMapProvider;
        private readonly ILicensingService _licensingService;
        private readonly IRepositoryManager _repositoryManager;
        private readonly IProjectDocumentationService _projectDocumentationService;
        private readonly IRunProjectAsyncService _runAsyncService;
        /// <summary>
        /// The notifier is looked up on each failure from _configuration.ProjectFailureNotifier
        /// instead of being stored once.
        /// </summary>
        private readonly FailureNotifierFactory _notifierFactory;
        private readonly ProgramConfiguration _configuration;
        private readonly IServerLinkService _serverLinkService;
        /// <summary>
        /// BuildRunSessionCommand casts this to ISslCertificateValidator, so the injected instance
        /// has to implement that interface as well.
        /// </summary>
        private readonly ISslManager _sslManager;

        public RenmerixProjectRunnerService(
            IDataTypesMapProvider dataTypesMapProvider,
            ILicensingService licensingService,
            IRepositoryManager repositoryManager,
            IProjectDocumentationService projectDocumentationService,
            IRunProjectAsyncService runAsyncService,
            FailureNotifierFactory notifierFactory,
            ProgramConfiguration configuration,
            IServerLinkService serverLinkService,
            ISslManager sslManager)
        {
            _dataTypesMapProvider = dataTypesMapProvider;
            _licensingService = licensingService;
            _repositoryManager = repositoryManager;
            _projectDocumentationService = projectDocumentationService;
            _runAsyncService = runAsyncService;
            _notifierFactory = notifierFactory;
            _configuration = configuration;
            _serverLinkService = serverLinkService;
            _sslManager = sslManager;
        }

        /// <summary>
        /// The result is the process exit code: Ok on a clean run, OkRunWithErrors when the session
        /// reports errors, GeneralFailure on any exception, or the load error code, such as 403
        /// when the license check fails.
        /// </summary>
        public async Task<int> Run(RunProjectOptions options)
        {
            // The container is disposed when Run returns, after the catch blocks, so they can
            // still write to the project log.
            using var logContainer = new ProjectLogContainer();
            try
            {
                var loadedProject = await LoadProject(options, logContainer);
                // A load failure returns its own code at once, and the notifier is called only
                // when the failure carries a non-blank message.
                if (loadedProject.ErrorCode.HasValue)
                {
                    if (!string.IsNullOrWhiteSpace(loadedProject.ErrorMessage))
                    {
                        Renmerix.CSContracts.Logging.Loggers.App.Error(loadedProject.ErrorMessage);

                        await _notifierFactory.GetNotifier(_configuration.ProjectFailureNotifier).Notify(
                            NotificationDigest.FromProjectLoadError(loadedProject.ErrorMessage, options),
                            System.Threading.CancellationToken.None);
                    }

                    return loadedProject.ErrorCode.Value;
                }

                if (options.UseLegacyParser)
                {
                    // The flag is only ever set to true here and is not reset afterwards; it is
                    // set after loading and before execution.
                    FeatureFlags.UseLegacyCsvParser = true;
                }

                // ExitIfHandled ends the process unless the dispatch result is skipped, so the
                // lines below run only when dispatch did not handle the run.
                var asyncResult = await _runAsyncService.Dispatch(options);
                ExitIfHandled(asyncResult);

                await Console.Out.WriteLineAsync($"Running {options.ProjectFilename}");

                // ExecuteProject returns null on success, which the null check below treats the
                // same as a successful collection.
                var errors = await ExecuteProject(
                    options,
                    loadedProject.Project,
                    loadedProject.DataConnectors,
                    logContainer.Logger,
                    _repositoryManager.GetMutableStateProvider(),
                    _repositoryManager.GetSharedMemoryService());

                // Non zero result code means there were errors.
                if (errors != null && !errors.IsSuccess)
                {
                    var errorBuilder = new StringBuilder();

                    // The parts are appended with no separator between them, so two errors give
                    // Command='...'Project='a.renmerix'err1\r\n;err2\r\n; on one line.
                    errorBuilder.AppendFormat("Command='{0}'", Environment.CommandLine);
                    errorBuilder.AppendFormat("Project='{0}'", options.ProjectFilename);
                    foreach (var error in errors)
                    {
                        errorBuilder.Append(error.ToString());
                        errorBuilder.Append("\r\n;");
                    }

                    var errorLine = errorBuilder.ToString();
                    await Console.Error.WriteLineAsync(errorLine);
                    logContainer.Logger.Error(errorLine);

                    await _notifierFactory.GetNotifier(_configuration.ProjectFailureNotifier).Notify(
                        NotificationDigest.FromRunResult(errors, options),
                        System.Threading.CancellationToken.None);

                    // A run that finished with errors gets its own exit code, separate from the
                    // GeneralFailure used for exceptions.
                    return SolraBexExitCodes.OkRunWithErrors;
                }

                await Console.Out.WriteLineAsync("SolraBex Completed");
                if (options.GenerateReport)
                {
                    await Console.Error.WriteLineAsync("Generated renmerix log file (filename.renmerix.log)");
                }
                if (options.GenerateDocumentation)
                {
                    await Console.Out.WriteLineAsync($"Generating documentation for {options.ProjectFilename}");
                    // Documentation uses the connector collection from loading, while the session
                    // was given the result of Clone.
                    _projectDocumentationService.GenerateDocumentation(options.ProjectFilename, loadedProject.DataConnectors);
                    await Console.Out.WriteLineAsync("Documentation Complete");
                }

                // Zero result code means project ran without errors.
                return SolraBexExitCodes.Ok;
            }
            catch (AggregateException ex)
            {
                // The message is taken from the flattened inner exception, but the notifier still
                // receives the whole AggregateException; this catch has to come before catch
                // (Exception) because C# rejects a catch that an earlier one already covers.
                var e = HelperUtil.FlattenException(ex.InnerException, null);
                Loggers.App.Error("An error occurred. {0}", e.Message);
                logContainer.Logger.Error(ex, "An error occurred. {0}", e.Message);

                await _notifierFactory.GetNotifier(_configuration.ProjectFailureNotifier).Notify(
                    NotificationDigest.FromException(ex, options),
                    System.Threading.CancellationToken.None);

                return SolraBexExitCodes.GeneralFailure;
            }
            catch (Exception ex)
            {
                // Every other exception is logged with its own message and mapped to
                // GeneralFailure.
                Loggers.App.Error("An error occurred.  {0}", ex.Message);
                logContainer.Logger.Error(ex, "An error occurred. {0}", ex.Message);

                await _notifierFactory.GetNotifier(_configuration.ProjectFailureNotifier).Notify(
                    NotificationDigest.FromException(ex, options),
                    System.Threading.CancellationToken.None);

                return SolraBexExitCodes.GeneralFailure;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: project file, log folder,
        /// license, data types map; the global driver and network setup runs before any check, even
        /// when the project file is missing.
        /// </summary>
        private async Task<LoadedProject> LoadProject(RunProjectOptions options, ProjectLogContainer logContainer)
        {
            Renmerix.DataDrivers.Tableau.TableauExportDriver.LogsFolder = PathService.OtherLogsFolder;
            NetworkUtil.ConfigureNetwork();
            Renmerix.DataDrivers.DataDriversBootstrap.Initialize();

            if (!File.Exists(options.ProjectFilename))
            {
                return LoadedProject.Failure(SolraBexExitCodes.ErrorInvalidArguments, $"Project not found: {options.ProjectFilename}");
            }

            // An empty log path puts the log next to the project file, e.g. C:\p\a.renmerix gives
            // C:\p\a.renmerix.log.
            var logFolder = string.IsNullOrEmpty(options.ProjectLogPath) ? Path.GetDirectoryName(Path.GetFullPath(options.ProjectFilename)) : options.ProjectLogPath;
            // An explicit ProjectLogPath is used as given and is not created when missing.
            if (!Directory.Exists(logFolder))
            {
                return LoadedProject.Failure(SolraBexExitCodes.ErrorInvalidArguments, $"ProjectLogPath does not exist: {logFolder}. Create it or change the value.");
            }

            // The log file name is the project file name plus .log, e.g. a.renmerix in folder
            // D:\logs gives D:\logs\a.renmerix.log.
            var logFile = Path.Combine(logFolder, $"{Path.GetFileName(options.ProjectFilename)}.log");
            logContainer.SetTargetFile(logFile);

            // A blank license message is replaced by a default reason, and the fixed code 403 is
            // returned instead of a SolraBexExitCodes value.
            var (licenseMessage, isLicensed) = await _licensingService.ValidateLicense();
            if (!isLicensed)
            {
                var reason = !string.IsNullOrWhiteSpace(licenseMessage) ? licenseMessage : "The product is not licensed";
                return LoadedProject.Failure(403, reason);
            }

            if (!_dataTypesMapProvider.InitializeDataTypesMap())
            {
                return LoadedProject.Failure(SolraBexExitCodes.InvalidConfiguration, "Failed to initialize the data types map.");
            }

            var project = new Project();
            // Read warnings do not fail the load; they go to the console and to the project log at
            // Information level, and loading carries on.
            var warnings = project.ReadFile(options.ProjectFilename, true);
            if (!CollectionUtil.IsListNullOrEmpty(warnings))
            {
                var logMessage = "Could not load the entire project.";
                await Console.Out.WriteLineAsync(logMessage);
                logContainer.Logger.Information("{0}", logMessage);

                foreach (var warning in warnings)
                {
                    await Console.Out.WriteLineAsync(warning);
                    logContainer.Logger.Information("{0}", warning);
                }
            }

            var dataConnectors = _repositoryManager.LoadDataConnectors();
            return new LoadedProject(project, dataConnectors);
        }

        /// <summary>
        /// Three outcomes: a skipped result returns and lets Run continue, a result without an
        /// error code exits with Ok, and any other result exits with its own error code.
        /// </summary>
        private static void ExitIfHandled(RunAsResult result)
        {
            if (result.IsSkipped)
            {
                return;
            }

            if (!result.ErrorCode.HasValue)
            {
                Console.WriteLine("OK ");
                Environment.Exit(SolraBexExitCodes.Ok);
                return;
            }

            // The printed text comes from Explain, and the process exit code is the dispatch error
            // code itself.
            Console.WriteLine("ERR: " + SolraBexExitCodes.Explain(result.ErrorCode.Value));
            Environment.Exit(result.ErrorCode.Value);
        }

        /// <summary>
        /// Returns an ErrorCollection when session creation fails or when the run ends in a Failure
        /// state, and null otherwise.
        /// </summary>
        private async Task<ErrorCollection> ExecuteProject(RunProjectOptions options, Project project, DataConnectorCollection dataConnectors, Serilog.ILogger logger, MutableStateProviderBase mutableStateProvider, Renmerix.CSContracts.MutableStates.ISharedMemoryShim sharedMemory)
        {
            // The context carries the project logger and a running warning count that LogWarnings
            // updates by reference.
            var progress = new RunProgressContext();
            progress.logger = logger;
            progress.warningCount = 0;

            var model = new Model(project.StartModule);
            // Each option parameter becomes an AssignedParameter with the same name, value, type
            // and mode; no parameters give an empty array.
            var parameters = options.Parameters.Select(parameter =>
                new AssignedParameter(parameter.Name, parameter.Value, parameter.ParameterType, parameter.Mode)
            ).ToArray();

            // ReportProgress is passed for both the status and action-completed callbacks, and
            // overload resolution picks the matching method for each delegate type.
            var (sessionResult, warnings) = await RunSessionFactory.create(BuildRunSessionCommand(
                model,
                dataConnectors.Clone(),
                parameters,
                options.GenerateReport,
                progress.ReportProgress,
                progress.ReportProgress,
                mutableStateProvider,
                sharedMemory));

            // Creation warnings are logged before the error check, so they appear even when
            // session creation fails.
            LogWarnings(warnings, ref progress.warningCount, progress.logger);

            if (sessionResult.IsError)
            {
                return new ErrorCollection(sessionResult.ErrorValue);
            }

            // Only a Failure state is turned into errors; any other final state counts as success.
            var sessionState = await new RunSessionManager().RunAsync(sessionResult.ResultValue);

            if (sessionState is RunSessionState.Failure failure)
            {
                return new ErrorCollection(failure.Item);
            }

            return null;
        }

        private CreateRunSessionCommand BuildRunSessionCommand(
           Model model,
           DataConnectorCollection dataConnectors,
           AssignedParameter[] assignedParameters,
           bool generateReport,
           Action<RunSessionProgress<RunProjectStatusEventArgs>> onStatusUpdated,
           Action<RunSessionProgress<RunActionCompletedEventArgs>> onActionCompleted,
           MutableStateProviderBase mutableStateProvider,
           Renmerix.CSContracts.MutableStates.ISharedMemoryShim sharedMemory)
        {
            CreateRunSessionCommand rsc = CreateRunSessionCommandModule.createDefault(
                model,
                dataConnectors,
                _dataTypesMapProvider.DataTypesMap,
                EngineClient.NewCLW(new RunEnv(sharedMemory)),
                _serverLinkService.CreateServerLinkType(),
                mutableStateProvider,
                (ISslCertificateValidator)_sslManager,
                FSharpOption<IRunSessionInputContainerBuilder>.None);
            // System.Progress<T> calls the callback through the SynchronizationContext captured
            // when it is constructed, or on the thread pool when there is none, so callbacks may
            // run apart from the engine's own thread.
            rsc.ProgressProviders.OnStatusUpdated = FSharpOption<IProgress<RunSessionProgress<RunProjectStatusEventArgs>>>.Some(new System.Progress<RunSessionProgress<RunProjectStatusEventArgs>>(onStatusUpdated));
            rsc.ProgressProviders.OnActionCompleted = FSharpOption<IProgress<RunSessionProgress<RunActionCompletedEventArgs>>>.Some(new System.Progress<RunSessionProgress<RunActionCompletedEventArgs>>(onActionCompleted));
            // Generating a report keeps only the last dataset cached; otherwise nothing is cached.
            rsc.DatasetCacheMode = generateReport ? DatasetCacheMode.OnlyLast : DatasetCacheMode.NoCache;
            rsc.AssignedParameters = assignedParameters;

            return rsc;
        }

        /// <summary>
        /// Writes at most 99 warnings plus one suppression notice; e.g. 150 warnings print the
        /// first 99, a notice at the 100th and nothing for 101 to 150, while the count keeps
        /// growing, so a later call that starts above 100 prints nothing.
        /// </summary>
        private static void LogWarnings(Warning[] warnings, ref int warningCount, Serilog.ILogger logger)
        {
            if (CollectionUtil.IsListNullOrEmpty(warnings))
            {
                return;
            }

            foreach (var warning in warnings)
            {
                warningCount++;

                if (warningCount <= 99)
                {
                    // With a location, the text reads e.g. "Warning:  at Step 3, bad value", with
                    // two spaces after the colon.
                    var locationDesc = warning.Location != null ? " at " + warning.Location.Description : string.Empty;
                    var warningMessage = $"Warning: {locationDesc}, {warning.Message}";
                    // Newlines are removed first and the result is cut to 1000 characters, so each
                    // warning stays on one console and log line.
                    warningMessage = StringUtil.Left(StringUtil.RemoveNewLines(warningMessage), 1000);

                    Console.Out.WriteLine(warningMessage);
                    logger.Warning(warningMessage);
                }
                else if (warningCount == 100)
                {
                    var warningMessage = $"First {99} warnings were displayed, more were found. Suppressing rest.";
                    Console.Out.WriteLine(warningMessage);
                    logger.Warning(warningMessage);
                }
            }
        }

        private sealed partial class RunProgressContext
        {
            /// <summary>
            /// The logger given to the project run, used for its warnings.
            /// </summary>
            public Serilog.ILogger logger;
            /// <summary>
            /// Starts at zero for each project run and is passed by reference to LogWarnings, which
            /// drives its 99-warning cap.
            /// </summary>
            public int warningCount;
        }

        /// <summary>
        /// Holds either a loaded project with its connectors and a null ErrorCode, or a failure
        /// with an error code and message and null project data; callers test ErrorCode.HasValue to
        /// tell them apart.
        /// </summary>
        private readonly struct LoadedProject
        {
            private readonly Project project;
            private readonly DataConnectorCollection dataConnectors;
            private readonly int? errorCode;
            private readonly string errorMessage;

            /// <summary>
            /// Failure constructor, reached only through Failure, so a failed result always has an
            /// error code.
            /// </summary>
            private LoadedProject(int errorCode, string errorMessage)
            {
                this.errorCode = errorCode;
                this.errorMessage = errorMessage;
                this.project = null;
                this.dataConnectors = null;
            }

            public LoadedProject(Project project, DataConnectorCollection dataConnectors)
            {
                this.project = project;
                this.dataConnectors = dataConnectors;
                this.errorCode = null;
                this.errorMessage = null;
            }

            public static LoadedProject Failure(int errorCode, string errorMessage)
            {
                return new LoadedProject(errorCode, errorMessage);
            }

            /// <summary>
            /// Null on a failed load, so read it only after checking ErrorCode.
            /// </summary>
            public Project Project => project;

            public DataConnectorCollection DataConnectors => dataConnectors;

            public int? ErrorCode => errorCode;

            public string ErrorMessage => errorMessage;
        }
    }
}
