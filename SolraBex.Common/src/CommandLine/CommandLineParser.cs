namespace SolraBex.Common.CommandLine;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SolraBex.Common.CommandLine.Tokens;
using SolraBex.Common.RunOptions;
using SolraBex.Common.RunOptions.Builder;

using Sprache;

using Enumerable = System.Linq.Enumerable;

/// <summary>
/// Will attempt to parse and get a strongly typed set of un-trusted options to
///  <see cref="CommonRunOptions"/>.
/// The program name is removed from the arguments when it is found in the first position.
/// </summary>
public partial class CommandLineParser
{
    /// <summary>
    /// Held per instance so each parse can keep or replace its own set of ignored command names.
    /// </summary>
    private readonly string commandLine;
    private BuilderBase? builder;
    /// <summary>
    /// Only literal tokens with these exact, case-sensitive texts are dropped before a builder is
    /// chosen.
    /// </summary>
    private readonly HashSet<string> ignoredOptionNames = new HashSet<string> { WellKnownCommands.AGENT, WellKnownCommands.REGISTER_COMMAND, WellKnownCommands.VERSION };

    public CommandLineParser(string commandLine)
    {
        this.commandLine = commandLine;
    }

    #region setup grammar primitives

    /// <summary>
    /// Case-insensitive, so any casing of a help switch triggers help.
    /// </summary>
    private static readonly HashSet<string> helpOptionNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { WellKnownSwitches.HELP, WellKnownSwitches.HELPLONG, WellKnownSwitches.HELPFRIENDLY, WellKnownSwitches.HELPLONG_SLASH, WellKnownSwitches.HELP_DASH,
        WellKnownSwitches.SHORTHELP, WellKnownSwitches.SHORTHELP_SLASH };
    private static Parser<string> DoubleDashPrefix = Sprache.Parse.Text(Sprache.Parse.String(WellKnownSwitches.DOUBLE_DASH_PREFIX).Select(_ => _.ToString()));
    private static Parser<string> SlashPrefix = Sprache.Parse.Text(Sprache.Parse.String(WellKnownSwitches.SLASH_PREFIX).Select(_ => _.ToString()));
    private static Parser<string> DashPrefix = Sprache.Parse.Text(Sprache.Parse.String(WellKnownSwitches.DASH_PREFIX).Select(_ => _.ToString()));
    private static Parser<char> quoteParser = Sprache.Parse.Char('"');

    // A token matched by a regular expression.
    private static readonly Parser<Token> regexTokenParser = Sprache.Parse.Token(Sprache.Parse.Regex(WellKnownSwitches.OPTION_WORD_PATTERN)).Select(_ => new LiteralToken(_));

    // Any non-whitespace character.
    private static readonly Parser<Token> pathTokenParser = OptionallyEscapedString(Sprache.Parse.AnyChar).Select(_ => new IdentifierToken(_));

    /// <summary>
    /// A name, an '=' and a value; the name part stops at the first '=', so "a=b=c" gives name "a"
    /// and value "b=c".
    /// </summary>
    private static readonly Parser<Token> keyValueParser = from switchToken in OptionallyEscapedString(Sprache.Parse.CharExcept('='))
                                                           from assignmentOperator in Sprache.Parse.Char(WellKnownSwitches.OPTION_EQUAL_VALUE_SEPARATOR)
                                                           from value in OptionallyEscapedString(Sprache.Parse.AnyChar)
                                                           select new ArgumentToken(
        switchToken,
        value);

    // A double-quoted name=value pair.
    private static readonly Parser<IEnumerable<Token>> quotedArgumentParser = from startQuote in quoteParser
                                                                              from name in Sprache.Parse.Text(Sprache.Parse.CharExcept("=\"").Many())
                                                                              from value in Sprache.Parse.Char('=').Then(_ => Sprache.Parse.Text(Sprache.Parse.CharExcept('"').Many()))
                                                                              from endQuote in quoteParser
                                                                              where !string.IsNullOrWhiteSpace(name)
                                                                              select CreateNameValueToken(name, value);

    // Sequence of arguments, separated by white-space, up to the end of the line.
    private static readonly Parser<IEnumerable<Token>> commandLineTokensParser =
        Sprache.Parse.Token(
            Sprache.Parse.Token(quotedArgumentParser)
                .Or(WrapTokenParser(CreateEscapedValueParser()))
                .Or(WrapTokenParser(Sprache.Parse.Token(regexTokenParser)))
                .Or(WrapTokenParser(Sprache.Parse.Token(keyValueParser)))
                .Or(WrapTokenParser(Sprache.Parse.Token(pathTokenParser))))
            .AtLeastOnce()
            .End()
            .Select(tokenGroups => tokenGroups.SelectMany(tokens => tokens));

    /// <summary>
    /// Matches either a double-quoted value or a run of non-space characters.
    /// </summary>
    /// <param name="literalParser">The rules to find the content of the literal/value</param>
    /// <returns>The next literal/value parsed from the command line.</returns>
    public static Parser<string> OptionallyEscapedString(Parser<char> literalParser)
    {
        // match escaped values
        var escaped =
            from startQuote in quoteParser
            from characters in Sprache.Parse.Text(literalParser.Except(Sprache.Parse.Chars('\"')).AtLeastOnce()).Many()
            from endQuote in quoteParser
            select string.Join(string.Empty, characters);

        // match non-white space values.
        var unescaped =
            from characters in Sprache.Parse.Text(literalParser.Except(Sprache.Parse.Chars(' ')).AtLeastOnce()).Token()
            select characters;
        // XOr keeps the quoted branch's failure once it has consumed the opening quote, so an
        // unclosed quote is reported rather than read as bare text.
        return Sprache.Parse.XOr(escaped, unescaped);
    }

    internal static Parser<ValueToken> CreateEscapedValueParser()
    {
        // foo "bar baz" qux
        var quoted =
            from startQuote in quoteParser
            from segments in Sprache.Parse.Text(Sprache.Parse.CharExcept('"').AtLeastOnce()).Many()
            from endQuote in quoteParser
            select new ValueToken(string.Join(string.Empty, segments));

        // Used when the value is not wrapped in quotes; the pattern reuses the escaped-space
        // expression and adds the escaped double-quote string.
        var matched =
            from characters in Sprache.Parse.Regex(WellKnownSwitches.OPTION_WORD_PATTERN + Regex.Escape(WellKnownSwitches.PROJECT_FILE_EXTENSION)).Token()
            select new ValueToken(characters);

        // A leading quote commits to the quoted form, as in OptionallyEscapedString.
        return Sprache.Parse.XOr(quoted, matched);
    }

    /// <summary>
    /// Wraps a single token parser into a parser of a token sequence.
    /// </summary>
    /// <param name="tokenParser">The parser of a single token.</param>
    /// <returns>A parser that yields the token as a one-item sequence.</returns>
    private static Parser<IEnumerable<Token>> WrapTokenParser(Parser<Token> tokenParser)
    {
        // Alternatives in the token grammar must share one result type, so each single token
        // becomes a one-item array.
        return tokenParser.Select(_ => new[] { _ });
    }

    #endregion

    #region public API

    /// <summary>
    /// This function actually perform the parsing of the command-line input.
    /// It proceeds in 3 different steps:
    /// 1. Make sure that there really is a non-null input to process.
    /// 2. Parse the command-line input, which creates an agnostic list of arguments.
    /// 3. Select the builder matching the arguments and build the run-time options from them.
    /// </summary>
    /// <returns>The resulting run-time options</returns>
    public CommonRunOptions Parse()
    {
        // Entering step 1
        if (commandLine == null)
        {
            // If no command-line input has been given, this step will fail because the
            //  string has been passed in as a null.
            throw new ArgumentNullException(nameof(commandLine));
        }

        // Whitespace-only input is treated like empty input, not as malformed.
        if (string.IsNullOrWhiteSpace(commandLine))
        {
            // If there is no input to parse, it's pretty easy to fail it fast.
            // Notice how we're still returning an object.
            return new InvalidOptions(ParsingErrorKind.NoInput, null);
        }

        // Entering step 2
        var argsResult = commandLineTokensParser.TryParse(this.commandLine);

        // Sprache stops at the first failure, so its message is the only detail passed on.
        if (!argsResult.WasSuccessful)
        {
            // When the command-line string parsing fails... we can't do much more
            return new InvalidOptions(ParsingErrorKind.Malformed, argsResult.Message);
        }

        // Materialised into a list because the later steps remove items in place.
        var args = argsResult.Value.ToList();

        // Any switch token left after tokenising is reported as malformed, using the first one's
        // description.
        var switchToken = args.OfType<SwitchToken>().FirstOrDefault();
        if (switchToken != null)
        {
            return new InvalidOptions(ParsingErrorKind.Malformed, switchToken.Describe());
        }

        // Entering step 3
        return BuildRunOptions(args);
    }

    /// <summary>
    /// Returns the token that follows the given index.
    /// </summary>
    /// <param name="tokens">the parsed tokens</param>
    /// <param name="index">the index of the current token</param>
    /// <returns>the next token, or <see cref="Token.None"/> when there is none</returns>
    public static Token Next(List<Token> tokens, int index)
    {
        // Past the end gives the shared None token instead of throwing, so callers can look ahead
        // from the last index.
        if (index + 1 >= tokens.Count)
        {
            return Tokens.Token.None;
        }

        return tokens[index + 1];
    }

    private void RemoveIgnoredTokens(List<Token> args)
    {
        if (!args.Any())
        {
            return;
        }
        // The process name is the fallback when there is no entry assembly, which can happen under
        // some hosts.
        using var curProc = Process.GetCurrentProcess();
        var curProcName = curProc.ProcessName;

        var maybeCLIAssemblyName = Assembly.GetEntryAssembly()?.GetName().Name ?? curProcName;

        // The arguments may be passed with the program name at args[0].  We
        //  need to remove the program name from the args list if it is there.
        if (args[0] is IdentifierToken firstArg)
        {
            // Only the file name is compared, so "C:\tools\renmerix.exe" and "renmerix.exe" both match.
            var fileName = Path.GetFileName(firstArg.GetText().Trim('"'));
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            var fileExtension = Path.GetExtension(fileName);

            // The first argument is dropped when it has a .NET executable or library extension, or
            // when it names this process or the entry assembly, quotes ignored and case aside.
            if (fileExtension.Equals(WellKnownTokens.DotNetExecutableFileExtension, StringComparison.OrdinalIgnoreCase)
                || fileExtension.Equals(WellKnownTokens.DotNetLibraryFileExtension, StringComparison.OrdinalIgnoreCase)
                || NormalizeArgument(fileNameWithoutExtension).Equals(NormalizeArgument(curProcName), StringComparison.OrdinalIgnoreCase)
                || NormalizeArgument(fileNameWithoutExtension).Equals(NormalizeArgument(maybeCLIAssemblyName), StringComparison.OrdinalIgnoreCase))
            {
                // Only position 0 is checked; the same name later in the line is kept as an
                // argument.
                args.RemoveAt(0);
            }
        }

        // remove ignored arguments
        args.RemoveAll(IsIgnoredToken);
    }

    private static bool IsHelpToken(Token arg)
    {
        switch (arg)
        {
            // Both token kinds are checked because a help switch may be tokenised as either,
            // depending on which alternative matched.
            case LiteralToken a when helpOptionNames.Contains(a.GetText() ?? string.Empty):
            {
                return true;
            }

            case IdentifierToken k when helpOptionNames.Contains(k.GetText() ?? string.Empty):
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This method will look over the list of arguments given to the Renmerix command-line
    ///  (CLI) tool to find the right builder that matches these arguments.
    /// When no builder matches, an <see cref="InvalidOptions"/> will be returned
    ///  corresponding to an error while parsing the command-line input.
    /// </summary>
    /// <param name="args">The CLI arguments list.</param>
    /// <returns>Either the options built by the matching builder or an <see cref="InvalidOptions"/> instance.</returns>
    private CommonRunOptions BuildRunOptions(List<Token> args)
    {
        // Must run before the help and count checks, so a line holding only the program name
        // counts as no input.
        RemoveIgnoredTokens(args);

        // If the users is asking for help/usage;
        if (args.Any(IsHelpToken))
        {
            // If there are any of the valid "help/usage" switch given to the Renmerix CLI utility,
            //  the parsing will abort right away without checking for the other arguments.
            return new InvalidOptions(ParsingErrorKind.HelpRequested, null);
        }

        // Reached when every token was the program name or an ignored command.
        if (args.Count < 1)
        {
            // If there is no arguments at all in the list, we return an invalid options
            //  instance, so that the usage prompt can print a help prompt of what options are expected.
            return new InvalidOptions(ParsingErrorKind.NoInput, "No command-line arguments given.");
        }

        // Now we figure out which builder is needed for the given CLI switch the user gave
        try
        {
            // The chosen builder is kept in a field, so a second Parse call replaces it.
            if (!BuilderSelector.TryCreate(args, out this.builder))
            {
                // If there has been an error with the parsing of the users' Renmerix CLI,
                //  we break right there and return an error encapsulated in an InvalidOptions object.
                return new InvalidOptions(ParsingErrorKind.Malformed, "Incorrect parameters");
            }

            // Consume must run before Build; it fills the builder from the tokens.
            builder.Consume(args);

            return builder.Build();
        }
        catch (ParsingException parseException)
        {
            // Builders throw ParsingException for bad values; it becomes InvalidOptions so Parse
            // returns instead of throwing for it.
            return new InvalidOptions(ParsingErrorKind.Malformed, parseException.Message);
        }
    }

    /// <summary>
    /// Allows users if CommandLineParser to fetch the command-line arguments of spawned Renmerix executables
    /// which are recorded in the audit trail leading up to a failure contained within the full command-line.
    /// </summary>
    /// <param name="spawnedOrParentCommandLine">multi-level Renmerix command-line which could be 1+ layered spawned processes.</param>
    /// <returns>spawned or parent Renmerix command-line arguments trimmed to a singular trail portion by parent Renmerix executable name matching</returns>
    public static string GetParentCommandLine(string spawnedOrParentCommandLine)
    {
        // Removes every bracketed current-process name, e.g. "[renmerix] run" becomes " run" when the
        // process is named renmerix.
        return spawnedOrParentCommandLine.Replace($"[{Process.GetCurrentProcess().ProcessName}]", string.Empty);
    }

    /// <summary>
    /// Allows us to simplify a transcript of command-line arguments.
    /// </summary>
    /// <param name="commandLine">complete command-line arguments</param>
    /// <returns>command-line arguments of a spawned process</returns>
    public static string ConstructArgumentsForSpawnedProcess(string commandLine)
    {
        var processName = Process.GetCurrentProcess().ProcessName;
        // Matches the quoted process name at the start and keeps everything after it; with no
        // match the input is kept unchanged.
        var discardNestedRenmerixParentArgs = from parentProgram in Sprache.Parse.Regex(@"\""" + Regex.Escape(processName) + @"\""").Token()
                                           from arguments in Sprache.Parse.AnyChar.Many().Text()
                                           select arguments;
        var renmerixArgsResult = discardNestedRenmerixParentArgs.TryParse(commandLine);
        if (renmerixArgsResult.WasSuccessful)
        {
            commandLine = renmerixArgsResult.Value;
        }

        // Always ends with exactly one space, so more arguments can be appended directly.
        return commandLine.TrimEnd() + " ";
    }

    private bool IsIgnoredToken(Token arg)
    {
        switch (arg)
        {
            case LiteralToken a when ignoredOptionNames.Contains(a.GetText() ?? string.Empty):
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    internal static string NormalizeArgument(string arg)
    {
        // Escaped quotes are removed before plain ones so no stray backslash is left; null gives
        // an empty string.
        return arg?.Replace("\\\"", string.Empty).Replace("\"", string.Empty) ?? string.Empty;
    }
}
