namespace SolraBex.Common.CommandLine.Tokens;

/// <summary>
/// Special case of a "no-args input".
/// </summary>
public class NoToken : Token
{
    /// <summary>
    /// Has no state; the shared instance is Token.None.
    /// </summary>
    public NoToken()
    {
    }

    public override string ToString()
    {
        // Returns fixed text, so a NoToken is recognisable in logs.
        return "LinkedToken Unsupported ToString State NoToken";
    }
}
