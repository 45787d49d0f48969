using System;

namespace Renmerix
{
    /// <summary>
    /// The dropped files a control accepts.
    /// </summary>
    public class FileDropEventArgs : EventArgs
    {
        public FileDropEventArgs(string[] filePaths)
        {
            FilePaths = filePaths ?? Array.Empty<string>();
        }

        public string[] FilePaths { get; }
    }
}
