/// <summary>
/// Wraps single command line pieces as immutable token objects: each type keeps the one or two
/// strings given to its constructor, exposes them through read-only members, and returns them from
/// ToString, so a token prints as its text.
/// </summary>
internal sealed class LiteralToken : SolraBex.Common.CommandLine.Tokens.Token {
    private readonly string text;

    public LiteralToken(string text) {
        this.text = text;
    }

    /// <summary>
    /// The option word as typed, with its '/' or '-' prefix.
    /// </summary>
    public string Argument => text;

    public string GetText() => text;

    public override string ToString() {
        return GetText();
    }
}

/// <summary>
/// Value and GetText both return the same stored name.
/// </summary>
internal sealed class IdentifierToken : SolraBex.Common.CommandLine.Tokens.Token {
    private readonly string name;

    public IdentifierToken(string name) {
        this.name = name;
    }

    public string Value => name;

    public string GetText() => name;

    public override string ToString() {
        return GetText();
    }
}

internal sealed class ArgumentToken : SolraBex.Common.CommandLine.Tokens.Token {
    private readonly string name;

    private readonly string value;

    public ArgumentToken(string name, string value) {
        this.name = name;
        this.value = value;
    }

    /// <summary>
    /// The name before the '='.
    /// </summary>
    public string Argument => name;

    /// <summary>
    /// The value after the '='.
    /// </summary>
    public string Value => value;

    public override string ToString() {
        // Prints the name, then the string CacheHelpers.bq returns for its fixed number, then the
        // value.
        return Argument + CacheHelpers.bq(1886665588) + Value;
    }
}

internal sealed class SwitchToken : SolraBex.Common.CommandLine.Tokens.Token {
    private readonly string name;

    public SwitchToken(string name) {
        this.name = name;
    }

    /// <summary>
    /// Builds a message from the stored name; ToString does not use it.
    /// </summary>
    public string Describe() => $"Unsupported switch {name}";

    public override string ToString() {
        // Unlike Describe, this prints the CacheHelpers.bq string in front of the name.
        return CacheHelpers.bq(1886665477) + name;
    }
}

internal sealed class ValueToken : SolraBex.Common.CommandLine.Tokens.Token {
    private readonly string value;

    public ValueToken(string value) {
        this.value = value;
    }

    /// <summary>
    /// Argument returns the stored value, which ToString also prints unchanged.
    /// </summary>
    public string Argument => value;

    public override string ToString() {
        return Argument;
    }
}
