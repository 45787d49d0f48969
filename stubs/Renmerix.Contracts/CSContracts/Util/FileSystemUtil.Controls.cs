// Stand-in for the outside Renmerix.CSContracts.Util.FileSystemUtil (path helpers): the members the control library calls.
namespace Renmerix.CSContracts.Util
{
    public static partial class FileSystemUtil
    {
        public static bool PathIsUNC(string path)
        {
            return !string.IsNullOrEmpty(path) && (path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal));
        }

        /// <summary>
        /// The file name of the path, or the path itself when it is no valid path.
        /// </summary>
        public static string SafeGetFileName(string path)
        {
            try
            {
                return Path.GetFileName(path);
            }
            catch (ArgumentException)
            {
                return path;
            }
        }
    }
}
