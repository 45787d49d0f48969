/*
 * Writes error text to the console and, on Windows, to the Event Log, and turns unhandled
 * exceptions of the app domain into one such entry. LogError is the ILog entry point.
 * InstallUnhandledExceptionHandler hooks the crash handler, which formats the exception and passes
 * the text to EtwLogError.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using Renmerix.CSContracts.Util;

namespace SolraBex.Common.Services;

public class ApplicationLog : ILog
{
	public void LogError(string message)
	{
		EtwLogError(message);
	}

	/// <summary>
	/// Each call adds another subscription, so calling this twice logs every unhandled exception
	/// twice.
	/// </summary>
	public static void InstallUnhandledExceptionHandler()
	{
		AppDomain.CurrentDomain.UnhandledException += Current_UnhandledException;
	}

	private static bool InitializeLogFile(string fullLogFilename)
	{
		try
		{
			using (var stream = File.Open(fullLogFilename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				stream.Close();
			}

			// On Windows, grant everyone full control of the log file
			if (OperatingSystem.IsWindows())
			{
				FileInfo fileInfo = new FileInfo(fullLogFilename);
				var accessControlList = fileInfo.GetAccessControl();

				// Add access
				var everyoneSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
				accessControlList.AddAccessRule(
						new FileSystemAccessRule(
							everyoneSid,
							FileSystemRights.FullControl,
							InheritanceFlags.None,
							PropagationFlags.None,
							AccessControlType.Allow));

				// Set new access control list
				fileInfo.SetAccessControl(accessControlList);
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			return false;
		}

		return true;
	}

	/// <summary>
	/// On other platforms only the console line is written. On Windows the Event Log source is the
	/// app domain's friendly name.
	/// </summary>
	public static void EtwLogError(string error)
	{
		Console.WriteLine(error);

		if (OperatingSystem.IsWindows() == false)
			return;

		using (var log = new EventLog())
		{
			log.Source = AppDomain.CurrentDomain.FriendlyName;
			log.WriteEntry(error, EventLogEntryType.Error);
		}

	}

	static void Current_UnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		StringBuilder sb = new StringBuilder();
		var ex = e?.ExceptionObject;
		// An AggregateException is flattened so that nested aggregates show every inner exception
		// in full. A ReflectionTypeLoadException lists only each loader exception's message, with
		// blank lines between them.
		if (ex is AggregateException aggregateEx)
		{
			foreach (var exception in aggregateEx.Flatten().InnerExceptions)
				sb.AppendLine(exception.ToString());
		}
		else if (ex is ReflectionTypeLoadException reflectionTypeLoadException)
		{
			foreach (var exception in reflectionTypeLoadException.LoaderExceptions)
			{
				sb.AppendLine(exception.Message);
				sb.AppendLine();
			}
		}
		else if (ex == null)
		{
			sb.AppendLine("Invalid exception passed to crash signaling");
		}
		else
		{
			// ex is not null here, so e cannot be null either.
			sb.AppendLine(e!.ExceptionObject.ToString());
		}

		EtwLogError(sb.ToString());
	}
}
