/*
 * Chooses the builder from the first ValueToken. A project file name yields a RunProjectBuilder,
 * and that token is removed so Consume sees only options; anything else throws ParsingException,
 * so the method never returns false.
 */
using SolraBex.Common.CommandLine;
using SolraBex.Common.CommandLine.Tokens;
using System.Collections.Generic;
using System.Linq;

namespace SolraBex.Common.RunOptions.Builder;

public static class BuilderSelector
{
	public static bool TryCreate(List<Token> tokens, out BuilderBase? builder)
	{
		var target = tokens.OfType<ValueToken>()
			.FirstOrDefault();

		if (target == null)
			throw new ParsingException(ParsingErrorKind.InvalidArgument);

		// Validations
		if (RunProjectBuilder.IsProjectFileName(target.Argument))
		{
			builder = new RunProjectBuilder(target.Argument);

			tokens.Remove(target);
			return true;
		}

		throw new ParsingException(ParsingErrorKind.InvalidArgument, "Target not recognized as a valid Renmerix command");
	}
}
