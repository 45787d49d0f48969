/*
 * Launches a file, URL or mailto link through Process.Start. Any failure becomes an error message
 * box instead of an exception, so callers don't need their own error handling.
 */
using System;
using System.Diagnostics;

namespace Renmerix.Util
{
    internal static class ProcessHelper
    {
        public static void Start(string fileNameOrUrl, string arguments = null)
        {
            // Open a process, e.g. for browser or mail client.
            try
            {
                // An empty or null target does nothing and shows no message.
                if (!String.IsNullOrEmpty(fileNameOrUrl))
                {
                    Process.Start(fileNameOrUrl, arguments);
                }
            }
            catch (Exception exception)
            {
                MessageBoxHelper.ErrorMessageBox($"An error has occurred:\r\n{exception.Message}\r\nPlease contact support.");
            }
        }

        public static void StartEmail(string email)
        {
            // The address is added as it is after the mailto: scheme, with no encoding.
            Start("mailto:" + email);
        }

        public static void OpenPage(string url)
        {
            Start(url);
        }
    }
}
