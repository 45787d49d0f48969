using System.Runtime.InteropServices;

namespace SolraBex.Common.Services
{
    public partial class RunProjectAsyncService
    {
        /// <summary>
        /// The command line handed on to the child starts with this program's .dll, so the child is
        /// started through the .NET host that runs it: the host of this process, or, when this
        /// process was started through the program's own launcher, the host of this runtime.
        /// </summary>
        private static string GetAssemblyLocation()
        {
            var host = OperatingSystem.IsWindows() ? "dotnet.exe" : "dotnet";
            var processPath = Environment.ProcessPath;
            if (string.Equals(Path.GetFileName(processPath), host, StringComparison.OrdinalIgnoreCase))
            {
                return processPath!;
            }

            return Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "..", "..", "..", host));
        }
    }

    internal static class TaskCancellationExtensions
    {
        /// <summary>
        /// Completes with the task, or throws <see cref="OperationCanceledException"/> when the token
        /// is cancelled first.
        /// </summary>
        public static Task<T> AddCancellation<T>(this Task<T> task, CancellationToken token)
        {
            return task.WaitAsync(token);
        }
    }
}
