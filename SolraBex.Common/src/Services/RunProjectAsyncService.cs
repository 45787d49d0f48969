/*
 * Decides whether a project run should be relaunched as a detached child process, and launches it
 * when so. Dispatch acts only on project options that request an async run and do not come from an
 * already spawned process; anything else returns Skipped. ExecuteChildProcess starts the child and
 * watches it only briefly, so the parent can return while the child keeps running.
 */
using Renmerix.CSContracts.Util;
using SolraBex.Common.CommandLine;
using SolraBex.Common.RunOptions;
using SolraBex.Common.RunOptions.Builder;
using System.Diagnostics;

namespace SolraBex.Common.Services
{
    public partial class RunProjectAsyncService : IRunProjectAsyncService
    {
        /// <summary>
        /// How long, in milliseconds, the parent waits to see whether the child exits early. The
        /// default is 300.
        /// </summary>
        public int ChildProcessWatchTimeMs = 300;

        public RunProjectAsyncService() { }

        public async Task<RunAsResult> Dispatch(CommonRunOptions options)
        {
            if (options is not RunProjectOptions runProjectOptions)
            {
                return RunAsResult.Skipped();
            }

            // A spawned child must not spawn again, or each process would relaunch itself.
            if (runProjectOptions.IsSpawnedProcess)
            {
                return RunAsResult.Skipped();
            }

            if (runProjectOptions.RunAsync)
            {
                return await ExecuteChildProcess();
            }

            return RunAsResult.Skipped();
        }

        private async Task<RunAsResult> ExecuteChildProcess()
        {
            using var proc = new Process()
            {
                StartInfo = new()
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,   // is able to inherit stdout down the process line
                },
                EnableRaisingEvents = true,
            };

            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // Relaunches this same program with the same arguments, marked as spawned so the child
            // does not relaunch again.
            proc.StartInfo.FileName = GetAssemblyLocation();
            proc.StartInfo.Arguments = CommandLineParser.ConstructArgumentsForSpawnedProcess(Environment.CommandLine) + BuilderBase.ArgIsSpawned;

            try
            {
                var tcs = new TaskCompletionSource<int?>();
                proc.Exited += (sender, args) =>
                {
                    // Yields null if the process is not reported as exited.
                    tcs.TrySetResult(proc.HasExited ? proc.ExitCode : (int?)null);
                };

                proc.Start();
                // The awaited task is cancelled when the watch time runs out. The catch below
                // treats that as success, leaving the child running; disposing the Process object
                // does not end it.
                var childExitCode = await tcs.Task.AddCancellation(new CancellationTokenSource(TimeSpan.FromMilliseconds(ChildProcessWatchTimeMs)).Token);
                // Only a positive exit code within the watch window becomes an Error; zero,
                // negative or null falls through to Ok.
                if (childExitCode > 0)
                {
                    return RunAsResult.Error(childExitCode.Value);
                }
            }
            catch (System.ComponentModel.Win32Exception exc)
            {
                // Raised when the process cannot be started; its native error code becomes the
                // result code.
                return RunAsResult.Error(exc.NativeErrorCode);
            }
            catch (OperationCanceledException)
            {
                // ignore silently
                return RunAsResult.Ok();
            }

            return RunAsResult.Ok();
        }
    }
}
