namespace SolraBex.Common.CommandLine.Tokens;

/// <summary>
/// A command-line argument token.
/// </summary>
public class Token
{
    public Token()
    {
    }

    /// <summary>
    /// One shared instance, so callers can compare against Token.None by reference.
    /// </summary>
    private static readonly Token none = new NoToken();

    public static Token None => none;
}
