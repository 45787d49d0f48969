/*
 * Builds RunProjectOptions for running a project file. Consume walks the tokens left to right:
 * each token is first offered to the shared handling in BuilderBase, otherwise it must be a
 * literal switch found in the case-insensitive actions table. Handlers that read a value token
 * bump the shared index so the loop skips it, while flag handlers only set a boolean. An unknown
 * or stray token throws ParsingException.
 */
using SolraBex.Common.CommandLine.Tokens;
using SolraBex.Common.CommandLine;
using Renmerix.CSContracts.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolraBex.Common.RunOptions.Builder;

public partial class RunProjectBuilder : BuilderBase
{
	/// <summary>
	/// The count argument is Consume's loop index; a handler increments it once for each following
	/// token it uses.
	/// </summary>
	delegate void OptionHandler(LiteralToken arg, Token next, ref int count);

	private readonly RunProjectOptions optionsHolder;
	private readonly Dictionary<string, OptionHandler> actions;

	public RunProjectBuilder(string filename)
	{
		// Make sure file target is absolute
		optionsHolder = new(Path.IsPathRooted(filename)
			? filename
			: Path.Combine(Environment.CurrentDirectory, filename));

		actions = new(StringComparer.OrdinalIgnoreCase)
		{
			{ ArgParameter, this.ValidateParameterOption },
			{ ArgProjectLog, ValidateProjectLogOption },
			{ ArgGenerateDocs, ValidateDocumentOption },
			{ ArgGenerateReport, ValidateReportOption },
			{ ArgRunAsync, ValidateAsync },
			{ ArgUseLegacyParser, ValidateUseLegacyParser },
		};
	}

	protected override CommonRunOptions Options => optionsHolder;


	/// <summary>
	/// Compares the extension case-insensitively with the project extension constant; errors from
	/// Path.GetExtension are rethrown as ParsingException with the original message.
	/// </summary>
	internal static bool IsProjectFileName(string str)
	{
		try
		{
			return StringUtil.AreStringsEqualCaseInsensitive(Path.GetExtension(str), Renmerix.CSContracts.Database.MSSQL.ProjectProvider.RenmerixSaxProjectExtension);
		}
		catch (Exception ex)
		{
			throw new ParsingException(ParsingErrorKind.InvalidArgument, $"Failed to parse filename as Renmerix project - {ex.Message}");
		}
	}

	private void ValidateParameterOption(LiteralToken arg, Token next, ref int count)
	{
		if (next is not ArgumentToken { Argument: var key, Value: var value })
		{
			throw new ParsingException(ParsingErrorKind.InvalidArgument, $"Expecting a valid parameter value, example {ArgParameter} PARAM_NAME=PARAM_VALUE");
		}

		// The duplicate check uses ordinal, case-sensitive Equals, so NAME and name are accepted
		// as two separate parameters.
		if (optionsHolder.Parameters.Any(x => x.Name.Equals(key)))
		{
			throw new ParsingException(ParsingErrorKind.InvalidArgument, $"Parameter `{key}` was specified more than once, that is not allowed");
		}

		optionsHolder.Parameters.Add(new(key, value));

		count++;
	}

	private void ValidateProjectLogOption(LiteralToken arg, Token next, ref int count)
	{
		if (next is not IdentifierToken { Value: var value })
		{
			throw new ParsingException(ParsingErrorKind.InvalidArgument, $"Project log must have an absolute filename as value");
		}

		optionsHolder.ProjectLogPath = value;

		count++;
	}

	private void ValidateDocumentOption(LiteralToken arg, Token next, ref int count)
	{
		optionsHolder.GenerateDocumentation = true;
	}

	private void ValidateReportOption(LiteralToken arg, Token next, ref int count)
	{
		optionsHolder.GenerateReport = true;
	}

	private void ValidateAsync(LiteralToken arg, Token next, ref int count)
	{
		optionsHolder.RunAsync = true;
	}

	private void ValidateUseLegacyParser(LiteralToken arg, Token next, ref int count)
	{
		optionsHolder.UseLegacyParser = true;
	}

	public override bool Consume(List<Token> source)
	{
		for (int index = 0; index < source.Count; index++)
		{
			if (TryConsumeGenericArgument(source, ref index))
			{
				continue;
			}

			if (source[index] is LiteralToken arg)
			{
				// A null Argument is looked up as an empty string because Dictionary.TryGetValue
				// throws on a null key.
				if (!actions.TryGetValue(arg.Argument ?? string.Empty, out var action))
				{
					throw new ParsingException(ParsingErrorKind.UnknownArgument, $"Unexpected {arg.Argument}");
				}

				// Example: for a parameter switch at index 0 followed by NAME=VALUE at index 1,
				// the handler reads token 1 and sets index to 1, then the loop increment moves on
				// to index 2.
				action(arg, CommandLineParser.Next(source, index), ref index);
			}
			else
			{
				throw new ParsingException(ParsingErrorKind.UnknownArgument, $"Unexpected {source[index]}");
			}
		}

		return true;
	}

	/// <summary>
	/// Returns the same instance Consume filled, typed as CommonRunOptions; callers cast it to
	/// RunProjectOptions to read the project settings.
	/// </summary>
	public override CommonRunOptions Build()
	{
		return Options;
	}
}
