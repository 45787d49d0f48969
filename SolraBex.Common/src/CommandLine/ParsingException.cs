namespace SolraBex.Common.CommandLine;

using System;

/// <summary>
/// This kind of exception should only be seen internally in the parser because
///  all usages of ParsingException should catch it and the parse operation should be aborted
///  by re-wrapping it in an <see cref="InvalidOptions"/> object.
/// </summary>
public class ParsingException : Exception
{
    private readonly ParsingErrorKind kind;

    /// <summary>
    /// Message used when no details are given.
    /// </summary>
    public const string GenericParsingError = "Invalid program arguments";

    /// <summary>
    /// A null details argument falls back to GenericParsingError, so Message is never null.
    /// </summary>
    public ParsingException(ParsingErrorKind kind, string? details = null)
        : base(details ?? GenericParsingError)
    {
        this.kind = kind;
    }

    public ParsingErrorKind Kind => this.kind;
}
