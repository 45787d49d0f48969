/*
 * Supplies an application log, a project log targeted by filename, and exception stack-trace
 * logging.
 */
using Renmerix.CSContracts.Util;

namespace SolraBex.Common.Services
{
    public interface ILogFactory
    {
        void SetProjectLogTarget(string projectLogFilename);
        ILog Project { get; }
        ILog Application { get; }

        void LogStackTrace(System.Exception exception, ILog sink);
    }
}
