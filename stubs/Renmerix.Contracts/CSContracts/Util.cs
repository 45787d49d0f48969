// Stand-in for the outside Renmerix.CSContracts.Util helpers: called members only.
using System.Collections;
using System.IO;
using System.Reflection;

namespace Renmerix.CSContracts.Util
{
    public static partial class StringUtil
    {
        public static bool AreStringsEqualCaseInsensitive(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static string Left(string text, int length)
        {
            return text == null || text.Length <= length ? text : text.Substring(0, length);
        }

        public static string RemoveNewLines(string text)
        {
            return text?.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
        }
    }

    public static partial class CollectionUtil
    {
        public static bool IsListNullOrEmpty<T>(ICollection<T> list)
        {
            return list == null || list.Count == 0;
        }
    }

    public static partial class FileSystemUtil
    {
        public static string GetRandomFileName(string extension, bool inTempFolder)
        {
            var name = Path.GetRandomFileName() + extension;
            return inTempFolder ? Path.Combine(Path.GetTempPath(), name) : name;
        }
    }

    public static partial class HelperUtil
    {
        /// <summary>
        /// Walks down aggregate and target-invocation wrappers to the exception that caused them.
        /// </summary>
        public static Exception FlattenException(this Exception exception, object unused = null)
        {
            while (exception is AggregateException { InnerException: not null } || exception is TargetInvocationException { InnerException: not null })
            {
                exception = exception.InnerException;
            }

            return exception;
        }
    }

    public static partial class ContractsUtil
    {
        public static string GetVersion()
        {
            return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version?.ToString() ?? "0.0.0.0";
        }
    }

    public partial interface ILog
    {
        void LogError(string message);
    }

    /// <summary>
    /// Appends each line to one file, holding it exclusively while writing.
    /// </summary>
    public partial class ExclusiveLog : ILog
    {
        private readonly string fileName;

        public ExclusiveLog(string fileName)
        {
            this.fileName = fileName;
        }

        public void LogError(string message)
        {
            using var stream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.None);
            using var writer = new StreamWriter(stream);
            writer.WriteLine($"{DateTime.UtcNow:O} ERROR {message}");
        }
    }
}
