/*
 * Starts the built program as a child process and checks what a user at the shell would see.
 * AsSeenByTheShell folds expected exit codes to the eight bits that shells report outside Windows.
 */
using System.Diagnostics;
using SolraBex.Common;
using Xunit;

namespace SolraBex.Tests;

public class ProgramTests
{
    /// <summary>
    /// Runs the built program as its users do. Outside Windows the shell sees the exit code modulo 256.
    /// </summary>
    internal static (int exitCode, string output) RunProgram(params string[] arguments)
    {
        // When the test process is itself the dotnet executable, its path is reused; otherwise
        // plain dotnet is started. The program's dll is taken from the test output folder.
        var start = new ProcessStartInfo(Environment.ProcessPath!.EndsWith("dotnet") ? Environment.ProcessPath : "dotnet")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SolraBex.dll"));
        foreach (var argument in arguments)
        {
            start.ArgumentList.Add(argument);
        }

        using var process = Process.Start(start)!;
        // Both streams are read concurrently before waiting. A child that fills one redirected
        // pipe while the other goes unread would block, and WaitForExit would never return.
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        process.WaitForExit();
        return (process.ExitCode, output.Result + error.Result);
    }

    /// <summary>
    /// For example, an exit code of -1 becomes 255 outside Windows.
    /// </summary>
    internal static int AsSeenByTheShell(int exitCode) => OperatingSystem.IsWindows() ? exitCode : exitCode & 0xFF;

    [Fact]
    public void Help_prints_the_usage_and_ends_with_invalid_arguments()
    {
        // The program treats /? as a request for help and ends it with the invalid-arguments code.
        var (exitCode, output) = RunProgram("/?");

        Assert.Contains("Usage:", output);
        Assert.Equal(AsSeenByTheShell(SolraBexExitCodes.ErrorInvalidArguments), exitCode);
    }
}
