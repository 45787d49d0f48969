/*
 * An options result that carries a parsing error kind and detail text in place of run settings; a
 * null detail is stored as an empty string.
 */
using SolraBex.Common.CommandLine;

namespace SolraBex.Common.RunOptions;

public class InvalidOptions : CommonRunOptions
{
	private readonly ParsingErrorKind _hint;
	private readonly string				_data;

	public InvalidOptions(ParsingErrorKind hint, string? data = null)
	{
		_hint = hint;
		_data = data ?? string.Empty;
	}

	public ParsingErrorKind Hint => _hint;
	public string Data => _data;
}
