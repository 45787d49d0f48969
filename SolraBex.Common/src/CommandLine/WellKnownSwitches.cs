namespace SolraBex.Common.CommandLine;

/// <summary>
/// Option words and grammar pieces of the command line. The option words are matched as whole words
/// by <see cref="OPTION_WORD_PATTERN"/>; a bare word ending in the project extension is a value.
/// </summary>
public static class WellKnownSwitches
{
    public const string HELP = "/?";
    public const string HELPLONG = "--help";
    public const string HELPFRIENDLY = "help";
    public const string HELPLONG_SLASH = "/help";
    public const string HELP_DASH = "-?";
    public const string SHORTHELP = "-h";
    public const string SHORTHELP_SLASH = "/h";

    public const string DOUBLE_DASH_PREFIX = "--";
    public const string SLASH_PREFIX = "/";
    /// <summary>
    /// The project file extension: the unquoted value pattern is <see cref="OPTION_WORD_PATTERN"/>
    /// followed by it.
    /// </summary>
    public const string PROJECT_FILE_EXTENSION = ".renmerix";
    public const string DASH_PREFIX = "-";

    public const char OPTION_EQUAL_VALUE_SEPARATOR = '=';

    /// <summary>
    /// Alone it matches a whole option word; with <see cref="PROJECT_FILE_EXTENSION"/> appended it matches
    /// a bare project file name.
    /// </summary>
    public const string OPTION_WORD_PATTERN =
        @"(?i)(?:(?:/p|/log|/docs|/report|/async|/legacyparser|/licensekey|/spawned|/agent|/register|/version|/\?|-\?|-h|/h|/help|--help)(?=\s|$)|[^\s""=]+?(?=\.renmerix(?:\s|$)))";
}

/// <summary>
/// Commands of other programs of the suite, dropped from the line before a builder is chosen.
/// </summary>
public static class WellKnownCommands
{
    public const string AGENT = "/agent";
    public const string REGISTER_COMMAND = "/register";
    public const string VERSION = "/version";
}

public static class WellKnownTokens
{
    public const string DotNetExecutableFileExtension = ".exe";
    public const string DotNetLibraryFileExtension = ".dll";
}
