/*
 * Holds the current project logger and starts with a logger that discards everything.
 * SetTargetFile disposes the old logger before creating a file logger. Dispose releases whichever
 * logger is current.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.Logging;
using Serilog;

namespace SolraBex.Common.Services
{
    public class ProjectLogContainer : IDisposable
    {
        private ILogger logger = Serilog.Core.Logger.None;
        public ProjectLogContainer() { }

        public ILogger Logger
        {
            get => logger;
        }

        private void SetLogger(ILogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Replaces the logger, disposing the previous one.
        /// </summary>
        public void SetTargetFile(string logFileName)
        {
            (this.Logger as IDisposable)?.Dispose();
            // If logger creation throws, the old logger is already disposed but is still the one
            // held.
            this.SetLogger(Loggers.CreateForProject(logFileName));
        }

        public void Dispose()
        {
            (this.Logger as IDisposable)?.Dispose();
        }
    }
}
