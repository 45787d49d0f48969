using System.Diagnostics.CodeAnalysis;
using SolraBex.Common.CommandLine.Tokens;

namespace SolraBex.Common.CommandLine;

[SuppressMessage("ReSharper", "UseDeconstructionOnParameter")]
[SuppressMessage("ReSharper", "UseDeconstruction")]
public partial class CommandLineParser
{
    /// <summary>
    /// Splits an option into an option token followed by either a path token or,
    /// when the text holds a '=' sign, a key-value token.
    /// </summary>
    /// <param name="option">The option the tokens belong to.</param>
    /// <param name="text">The text following the option.</param>
    /// <returns>Sequence of tokens.</returns>
    private static IEnumerable<Token> TokenizeOption(string option, string text)
    {
        // The option token is always emitted, even when no text follows the option.
        yield return new CommandOrOptionToken(option);

        if (text.Length == 0)
            yield break;

        // Check if the text has the form <key>=<value>
        int eqpos = text.IndexOf('=');
        if (eqpos < 0)
        {
            yield return new StringToken(text);
            yield break;
        }

        // The split happens at the first '=' only. So "a=b=c" gives key "a" and value "b=c", and
        // "=x" gives an empty key.
        yield return new KeyValuePairToken(text.Substring(0, eqpos), text.Substring(eqpos + 1));
    }
}
