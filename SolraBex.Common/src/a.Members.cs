// The halves of the token classes in a.cs: the text each token was built from, under the names the
// parser and the builders read it by.

internal sealed partial class LiteralToken
{
    /// <summary>
    /// The option word as typed, with its '/' or '-' prefix.
    /// </summary>
    public string Argument => text;

    public string GetText() => text;

    private string bv() => text;
}

internal sealed partial class IdentifierToken
{
    public string Value => name;

    public string GetText() => name;

    private string cc() => name;
}

internal sealed partial class ArgumentToken
{
    /// <summary>
    /// The name before the '='.
    /// </summary>
    public string Argument => name;

    /// <summary>
    /// The value after the '='.
    /// </summary>
    public string Value => value;

    private string cj() => name;

    private string ck() => value;
}

internal sealed partial class SwitchToken
{
    public string Describe() => $"Unsupported switch {name}";

    private string cq() => name;
}

internal sealed partial class ValueToken
{
    public string Argument => value;

    private string cx() => value;
}

internal static class x
{
    public static bool cy(string[] items) => items.Length > 0;
}
