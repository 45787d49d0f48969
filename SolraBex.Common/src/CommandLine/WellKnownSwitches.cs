namespace SolraBex.Common.CommandLine;

/// <summary>
/// Option words and grammar pieces of the command line. The option words are matched as whole words
/// by <see cref="ESCAPED_SPACE_REMOVER"/>; a bare word ending in the project extension is a value.
/// </summary>
public static class WellKnownSwitches
{
    public const string HELP = "/?";
    public const string HELPLONG = "--help";
    public const string HELPFRIENDLY = "help";
    public const string HELPVERBOSE = "/help";
    public const string HELPEXAMPLES = "-?";
    public const string SHORTHELP = "-h";
    public const string SHORTHELP_SLASH = "/h";

    public const string SINGLE_QUOTE_STRING = "--";
    /// <summary>
    /// The project file extension: the unquoted value pattern is <see cref="ESCAPED_SPACE_REMOVER"/>
    /// followed by it.
    /// </summary>
    public const string DOUBLE_QUOTE_STRING = ".renmerix";
    public const string BACKQUOTE_QUOTE_STRING = "-";

    public const char OPTION_EQUAL_VALUE_SEPARATOR = '=';

    /// <summary>
    /// Alone it matches a whole option word; with <see cref="DOUBLE_QUOTE_STRING"/> appended it matches
    /// a bare project file name.
    /// </summary>
    public const string ESCAPED_SPACE_REMOVER =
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
