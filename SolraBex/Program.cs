/*
 * Runs the program end to end: installs the crash handler, creates folders, parses the process
 * command line, builds configuration and services, validates, then awaits the project runner and
 * returns its exit code. Invalid arguments and invalid configuration each stop early with their
 * own code.
 */
using Microsoft.Extensions.DependencyInjection;
using SolraBex.Common;
using SolraBex.Common.CommandLine;
using SolraBex.Common.Configuration;
using SolraBex.Common.IOC;
using SolraBex.Common.RunOptions;
using SolraBex.Common.Services;

namespace SolraBex;

public static class Program
{
    public static async Task<int> Main()
    {
        ApplicationLog.InstallUnhandledExceptionHandler();
        PathService.EnsureFoldersCreated();
        UsageService.ShowPreamble();

        // Parses Environment.CommandLine, the full string including the program path, since Main
        // takes no arguments.
        var options = new CommandLineParser(Environment.CommandLine).Parse();
        if (options is InvalidOptions invalid)
        {
            UsageService.Show(invalid);
            return SolraBexExitCodes.ErrorInvalidArguments;
        }

        var configuration = new ProgramConfiguration()
            .AddFromFileIfExists(PathService.ConfigPath)
            .AddFromCommandLine(options);

        var services = new ServiceCollection();
        services.AddSingleton(configuration);
        services.AddSolraBexServices();
        using var provider = services.BuildServiceProvider();

        var errors = provider.GetRequiredService<IConfigurationValidator>().CollectValidationErrors(configuration).ToArray();
        if (errors.Length > 0)
        {
            UsageService.ShowConfigurationNotice(errors);
            return SolraBexExitCodes.InvalidConfiguration;
        }

        // Every parse result that is not InvalidOptions must be a RunProjectOptions, or the cast
        // throws. The provider is disposed only after Run finishes.
        return await provider.GetRequiredService<IRenmerixProjectRunnerService>().Run((RunProjectOptions)options);
    }
}
