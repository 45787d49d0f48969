/*
 * Reasons a command-line parse stopped, including a help request.
 */
namespace SolraBex.Common.CommandLine;

public enum ParsingErrorKind
{
    NoInput = 0,
    InvalidArgument = 1,
    UnknownArgument = 2,
    Malformed = 3,
    HelpRequested = 4,
}
