using SolraBex.Common.CommandLine.Tokens;

namespace SolraBex.Common.CommandLine;

public partial class CommandLineParser
{
    /// <summary>
    /// A quoted "name=value" pair becomes one argument token, as an unquoted name=value does.
    /// </summary>
    private static IEnumerable<Token> CreateNameValueToken(string name, string value)
    {
        yield return new ArgumentToken(name, value);
    }
}
