namespace SolraBex.Common.CommandLine.Tokens
{
	/// <summary>
	/// Command line error token.
	/// </summary>
	internal class ErrorToken : Token
	{
		/// <summary>
		/// A value indicating a source of the error token - parser or lexer
		/// </summary>
		public string Source { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorToken"/> class. 
		/// </summary>
		/// <param name="source"></param>
		public ErrorToken(string source)
		{
			// ToString prefixes this with "#error: ", so "lexer" prints as "#error: lexer".
			Source = source;
		}

		/// <summary>
		/// Overrides Object.ToString.
		/// </summary>
		/// <returns>
		/// The stringified command line token value.
		/// </returns>
		public override string ToString()
		{
			// The "#error: " prefix tells error tokens apart from the other token types when they
			// are written out as text.
			return "#error: " + Source;
		}
	}

	/// <summary>
	/// Command line argument token.
	/// </summary>
	internal class KeyValuePairToken : Token
	{
		/// <summary>
		/// The first member value in a key-value pair.
		/// </summary>
		public string Key { get; }

		/// <summary>
		/// The second member value in a key-value pair.
		/// </summary>
		public string Value { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyValuePairToken"/> class. 
		/// </summary>
		/// <param name="key">The stringified key value.</param>
		/// <param name="value">The stringified value value.</param>
		public KeyValuePairToken(string key, string value)
		{
			// Key and value are stored as given, and neither is trimmed or checked.
			Key = key;
			Value = value;
		}

		/// <summary>
		/// Overrides Object.ToString.
		/// </summary>
		/// <returns>
		/// The stringified command line token value.
		/// </returns>
		public override string ToString()
		{
			// Written with spaces around the equals sign, so key "a" and value "b" print as "a =
			// b".
			return Key + " = " + Value;
		}
	}

	/// <summary>
	/// Command or option token.
	/// </summary>
	internal class CommandOrOptionToken : Token
	{
		/// <summary>
		/// Command or option name.
		/// </summary>
		public string CommandName { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandOrOptionToken"/> class. 
		/// </summary>
		/// <param name="commandName">Command name.</param>
		public CommandOrOptionToken(string commandName)
		{
			// ToString returns this name unchanged, with no prefix.
			CommandName = commandName;
		}

		/// <summary>
		/// Overrides Object.ToString.
		/// </summary>
		/// <returns>
		/// The stringified command line token value.
		/// </returns>
		public override string ToString()
		{
			// Returns null if the token was built with a null name.
			return CommandName;
		}
	}

	/// <summary>
	/// String command line token.
	/// </summary>
	internal class StringToken : Token
	{
		/// <summary>
		/// String value.
		/// </summary>
		public string Value { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringToken"/> class. 
		/// </summary>
		/// <param name="value">The stringified value.</param>
		public StringToken(string value)
		{
			// Stored as given; quotes, if any, are kept as they were passed in.
			Value = value;
		}

		/// <summary>
		/// Overrides Object.ToString.
		/// </summary>
		/// <returns>
		/// The stringified command line token value.
		/// </returns>
		public override string ToString()
		{
			// Returns null if the token was built with a null value.
			return Value;
		}
	}

	/// <summary>
	/// RenmerixProject command line token.
	/// </summary>
	internal class RenmerixProjectToken : Token
	{
		/// <summary>
		/// Project path string (file name, directory or URI).
		/// </summary>
		public string ProjectPath { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="RenmerixProjectToken"/> class. 
		/// </summary>
		/// <param name="projectPath">The project path string.</param>
		public RenmerixProjectToken(string projectPath)
		{
			// Stored as given, whether it is a file name, a directory or a URI.
			ProjectPath = projectPath;
		}

		/// <summary>
		/// Overrides Object.ToString.
		/// </summary>
		/// <returns>
		/// The stringified command line token value.
		/// </returns>
		public override string ToString()
		{
			return ProjectPath;
		}
	}
}
