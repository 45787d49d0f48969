/*
 * Base for command-line option builders. A subclass owns the options object behind Options and
 * walks the token list in Consume, offering each token to TryConsumeGenericArgument first so
 * switches shared by every builder are handled in one place.
 */
using SolraBex.Common.CommandLine.Tokens;
using SolraBex.Common.CommandLine;
using System;
using System.Collections.Generic;
using System.IO;

namespace SolraBex.Common.RunOptions.Builder;

public abstract partial class BuilderBase
{
	public const string ArgIsSpawned = "/spawned";

	protected abstract CommonRunOptions Options { get; }

	public abstract bool Consume(List<Token> source);
	public abstract CommonRunOptions Build();

	/// <summary>
	/// Returns false for a non-literal token or any other switch. When it reads a following value
	/// token it advances index by one, so the caller's loop skips that value.
	/// </summary>
	protected bool TryConsumeGenericArgument(List<Token> source, ref int index)
	{
		if (source[index] is LiteralToken arg)
		{

			if (arg.Argument?.ToLowerInvariant()
				is ArgIsSpawned)
			{
				Options.IsSpawnedProcess = true;
				return true;
			}
			else if (arg.Argument?.ToLowerInvariant() is ArgLicenseKeyFile)
			{
				// A relative path is resolved against the current directory here, so a later
				// directory change does not alter which file is used.
				if (CommandLineParser.Next(source, index) is not IdentifierToken { Value: var value } || string.IsNullOrWhiteSpace(value))
					throw new ParsingException(ParsingErrorKind.InvalidArgument, $"{ArgLicenseKeyFile} parameter should have a valid file path");

				Options.LicenseKeyFileName = Path.IsPathRooted(value)
					? value
					: Path.Combine(Environment.CurrentDirectory, value);

				index++;
				return true;
			}
		}

		return false; // No available generic argument to consume
	}
}
