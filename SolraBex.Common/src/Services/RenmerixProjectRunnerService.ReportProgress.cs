using Renmerix.Engine.RunSession;

namespace SolraBex.Common.Services
{
    public partial class RenmerixProjectRunnerService
    {
        private sealed partial class RunProgressContext
        {
            /// <summary>
            /// Status updates are shown on the console and written to the project log.
            /// </summary>
            public void ReportProgress(RunSessionProgress<RunProjectStatusEventArgs> progress)
            {
                Console.Out.WriteLine(progress.Args.Status);
                logger.Information("{0}", progress.Args.Status);
            }

            /// <summary>
            /// A completed action's warnings count towards the same limit as the session's warnings.
            /// </summary>
            public void ReportProgress(RunSessionProgress<RunActionCompletedEventArgs> progress)
            {
                LogWarnings(progress.Args.Warnings, ref warningCount, logger);
            }
        }
    }
}
