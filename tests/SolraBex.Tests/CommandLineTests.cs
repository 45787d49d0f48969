/*
 * Tests the command-line parser by prefixing a fixed program path to each argument string and
 * parsing the result. Each test then checks that the outcome is either run-project options or
 * invalid options carrying a hint kind and a message. The cases cover the full option set, how
 * project paths are resolved, help words, the exact error messages, untokenisable input and
 * commands that are ignored.
 */
using SolraBex.Common.CommandLine;
using SolraBex.Common.RunOptions;
using Xunit;

namespace SolraBex.Tests;

public class CommandLineTests
{
    /// <summary>
    /// The parser receives the program path as the first token of the line, so each test's
    /// arguments follow it, as on a real command line.
    /// </summary>
    private const string Program = "/opt/solrabex/SolraBex.dll";

    /// <summary>
    /// For example, Parse("sales.renmerix") parses "/opt/solrabex/SolraBex.dll sales.renmerix".
    /// </summary>
    private static CommonRunOptions Parse(string arguments) => new CommandLineParser($"{Program} {arguments}").Parse();

    [Fact]
    public void A_full_command_line_becomes_run_project_options()
    {
        // The switches /p and /P are both accepted, and a quoted "B=x y" keeps its space. The
        // relative key.txt is expected to be resolved against the current directory, while the
        // absolute /log value is kept as given.
        var options = Assert.IsType<RunProjectOptions>(Parse("/data/p/sales.renmerix /p A=1 /P \"B=x y\" /log /data/logs /docs /report /async /legacyparser /licensekey key.txt /spawned"));

        Assert.Equal("/data/p/sales.renmerix", options.ProjectFilename);
        // The parameters must come back in command-line order, with names and values split at '='.
        Assert.Equal(new[] { ("A", "1"), ("B", "x y") }, options.Parameters.Select(p => (p.Name, p.Value)));
        Assert.Equal("/data/logs", options.ProjectLogPath);
        Assert.True(options.GenerateDocumentation && options.GenerateReport && options.RunAsync && options.UseLegacyParser && options.IsSpawnedProcess);
        Assert.Equal(Path.Combine(Environment.CurrentDirectory, "key.txt"), options.LicenseKeyFileName);
    }

    [Fact]
    public void A_relative_or_quoted_project_file_is_made_absolute()
    {
        // A bare file name becomes absolute under Environment.CurrentDirectory. A quoted path
        // containing a space stays one token, even when a quoted /p value follows it.
        Assert.Equal(Path.Combine(Environment.CurrentDirectory, "sales.renmerix"), Assert.IsType<RunProjectOptions>(Parse("sales.renmerix")).ProjectFilename);
        Assert.Equal("/data/my dir/sales.renmerix", Assert.IsType<RunProjectOptions>(Parse("\"/data/my dir/sales.renmerix\" /p N=\"v w\"")).ProjectFilename);
    }

    [Theory]
    [InlineData("/?")]
    [InlineData("-h")]
    [InlineData("--help")]
    [InlineData("help")]
    [InlineData("sales.renmerix /HELP")]
    public void Help_words_ask_for_the_usage(string arguments)
    {
        // A help word is honoured anywhere on the line and in any letter case, even after a valid
        // project file.
        Assert.Equal(ParsingErrorKind.HelpRequested, Assert.IsType<InvalidOptions>(Parse(arguments)).Hint);
    }

    [Theory]
    [InlineData("", ParsingErrorKind.NoInput, "No command-line arguments given.")]
    [InlineData("sales.renmerix /bogus", ParsingErrorKind.Malformed, "Unexpected /bogus")]
    [InlineData("sales.renmerix /p A", ParsingErrorKind.Malformed, "Expecting a valid parameter value, example /p PARAM_NAME=PARAM_VALUE")]
    [InlineData("sales.renmerix /p A=1 /p A=2", ParsingErrorKind.Malformed, "Parameter `A` was specified more than once, that is not allowed")]
    [InlineData("/p A=1", ParsingErrorKind.Malformed, "Invalid program arguments")]
    [InlineData("\"sales.txt\"", ParsingErrorKind.Malformed, "Target not recognized as a valid Renmerix command")]
    [InlineData("sales.renmerix /log", ParsingErrorKind.Malformed, "Project log must have an absolute filename as value")]
    [InlineData("sales.renmerix /licensekey", ParsingErrorKind.Malformed, "/licensekey parameter should have a valid file path")]
    [InlineData("sales.renmerix extra", ParsingErrorKind.Malformed, "Unexpected extra")]
    public void Mistakes_are_refused_with_their_message(string arguments, ParsingErrorKind kind, string message)
    {
        // Hint holds the error kind and Data holds the exact message. An empty argument string
        // leaves only the program path, which gives NoInput rather than Malformed.
        var invalid = Assert.IsType<InvalidOptions>(Parse(arguments));

        Assert.Equal(kind, invalid.Hint);
        Assert.Equal(message, invalid.Data);
    }

    [Fact]
    public void A_tail_that_cannot_be_tokenised_is_malformed()
    {
        // The options before the unclosed quote are valid, yet the whole line is still refused.
        Assert.Equal(ParsingErrorKind.Malformed, Assert.IsType<InvalidOptions>(Parse("sales.renmerix /docs \"unclosed")).Hint);
    }

    [Fact]
    public void Commands_of_other_programs_are_dropped()
    {
        // Here /agent and /version are dropped and the project file between them still yields
        // run-project options.
        Assert.IsType<RunProjectOptions>(Parse("/agent sales.renmerix /version"));
    }
}
