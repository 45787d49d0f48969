/*
 * Creates the application log at construction, while the project log stays null until
 * SetProjectLogTarget is called, and each later call replaces it with a new log for the given
 * file.
 */
using System;
using Renmerix.CSContracts.Util;

namespace SolraBex.Common.Services
{
    public class LogFactory : ILogFactory
    {
        public LogFactory()
        {
            Application = new ApplicationLog();
        }

        public void SetProjectLogTarget(string projectLogFilename)
        {
            Project = new ExclusiveLog(projectLogFilename);
        }

        public void LogStackTrace(Exception exception, ILog sink)
        {
            // A null exception or sink is ignored silently instead of throwing.
            if (exception == null || sink == null)
            {
                return;
            }

            sink.LogError($"Exception type: {exception.GetType()}");
            sink.LogError("Stack trace:");
            sink.LogError(exception.StackTrace);

            // Only one level of inner exception is written, and deeper nesting is not followed.
            if (exception.InnerException != null)
            {
                sink.LogError("Inner Exception:");
                sink.LogError(exception.InnerException.Message);
                sink.LogError("Exception type: " + exception.InnerException.GetType());
                sink.LogError("Stack trace:" + exception.InnerException.StackTrace);
            }
        }

        public ILog Project { get; private set; }
        public ILog Application { get; private set; }
    }
}
