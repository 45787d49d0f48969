/*
 * Drives the project runner through the registered services against temporary project files that
 * hold a stub document. With a product id set and no licence to validate, a run stops at the
 * licence check, yet it still writes the project log and fires the configured webhook. A missing
 * project or log folder ends with invalid arguments. The async dispatcher skips everything except
 * a first, asynchronous run.
 */
using Microsoft.Extensions.DependencyInjection;
using SolraBex.Common;
using SolraBex.Common.Configuration;
using SolraBex.Common.RunOptions;
using SolraBex.Common.Services;
using Xunit;

namespace SolraBex.Tests;

public class RunnerTests
{
    /// <summary>
    /// Writes a minimal project file into the folder and returns its full path.
    /// </summary>
    private static string CreateProject(string folder)
    {
        var project = Path.Combine(folder, "sales.renmerix");
        File.WriteAllText(project, "<project/>");
        return project;
    }

    [Fact]
    public async Task A_run_reaches_the_licence_refusal_and_sends_the_failure_notification()
    {
        using var receiver = new WebhookReceiver();
        var folder = TestHost.CreateFolder();
        var configuration = new ProgramConfiguration
        {
            ProductID = "P-1",
            FileRepositoryPath = folder,
            ProjectFailureNotifier = ProjectFailureNotifierType.Webhook,
            WebhookConfig = { WebhookUrl = receiver.Url },
        };
        using var services = TestHost.BuildServices(configuration);
        var options = new RunProjectOptions(CreateProject(folder)) { Parameters = { new CommandLineParameter("A", "1") } };

        // The receive starts first so the notifier's post is answered while Run is still awaiting
        // it.
        var received = receiver.ReceiveAsync();
        var exitCode = await services.GetRequiredService<IRenmerixProjectRunnerService>().Run(options);

        Assert.Equal(SolraBexExitCodes.LicenseError, exitCode);
        Assert.Contains("no licence can be validated", (await received).Body);
        // Without a ProjectLogPath, the log is written beside the project, named as the project
        // file plus .log.
        Assert.True(File.Exists(options.ProjectFilename + ".log"));
    }

    [Fact]
    public async Task A_missing_project_or_log_folder_ends_with_invalid_arguments()
    {
        var folder = TestHost.CreateFolder();
        using var services = TestHost.BuildServices(new ProgramConfiguration());
        var runner = services.GetRequiredService<IRenmerixProjectRunnerService>();

        // The first call names a project file that does not exist. The second names a real project
        // but a log folder that does not exist. Both are refused with the same code.
        Assert.Equal(SolraBexExitCodes.ErrorInvalidArguments, await runner.Run(new RunProjectOptions(Path.Combine(folder, "missing.renmerix"))));
        Assert.Equal(SolraBexExitCodes.ErrorInvalidArguments, await runner.Run(new RunProjectOptions(CreateProject(folder)) { ProjectLogPath = Path.Combine(folder, "nope") }));
    }

    [Fact]
    public async Task A_bare_project_name_logs_beside_the_project_in_the_current_folder()
    {
        // A random bare name, relative to the current directory, so runs don't collide and the log
        // must resolve beside it.
        var name = $"bare-{Path.GetRandomFileName()}.renmerix";
        File.WriteAllText(name, "<project/>");
        try
        {
            using var services = TestHost.BuildServices(new ProgramConfiguration { ProductID = "P-1" });

            Assert.Equal(SolraBexExitCodes.LicenseError, await services.GetRequiredService<IRenmerixProjectRunnerService>().Run(new RunProjectOptions(name)));
            Assert.True(File.Exists(name + ".log"));
        }
        finally
        {
            // The project and its log sit in the current folder rather than a temp folder, so both
            // are deleted here even when an assertion fails.
            File.Delete(name);
            File.Delete(name + ".log");
        }
    }

    [Fact]
    public async Task Dispatch_skips_what_is_not_an_asynchronous_first_run()
    {
        var service = new RunProjectAsyncService();

        // The three dispatches cover invalid options, a synchronous run, and an async run already
        // marked as the spawned process. Each must come back skipped.
        Assert.True((await service.Dispatch(new InvalidOptions(Common.CommandLine.ParsingErrorKind.NoInput))).IsSkipped);
        Assert.True((await service.Dispatch(new RunProjectOptions("a.renmerix"))).IsSkipped);
        Assert.True((await service.Dispatch(new RunProjectOptions("a.renmerix") { RunAsync = true, IsSpawnedProcess = true })).IsSkipped);
    }
}
