// Stand-in for the outside Renmerix.CSContracts.Logging.Loggers: the application log goes to the console,
// a project log to its own file, both through Serilog.
using Serilog;

namespace Renmerix.CSContracts.Logging
{
    public static partial class Loggers
    {
        private static readonly ILogger app = new LoggerConfiguration()
            .WriteTo.Console(standardErrorFromLevel: Serilog.Events.LogEventLevel.Verbose)
            .CreateLogger();

        public static ILogger App => app;

        public static ILogger CreateForProject(string logFileName)
        {
            return new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.File(logFileName)
                .CreateLogger();
        }
    }
}
