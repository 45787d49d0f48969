/*
 * Run-project option words as public constants, each a lower-case word with a leading slash; const
 * values are compiled into the code that uses them.
 */
namespace SolraBex.Common.RunOptions.Builder;

public partial class RunProjectBuilder
{
	public const string ArgParameter = "/p";
	public const string ArgProjectLog = "/log";
	public const string ArgGenerateDocs = "/docs";
	public const string ArgGenerateReport = "/report";
	public const string ArgRunAsync = "/async";
	public const string ArgUseLegacyParser = "/legacyparser";
}
