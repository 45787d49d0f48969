/*
 * Contract for producing readable messages for each configuration problem found.
 */
using SolraBex.Common.Configuration;

namespace SolraBex.Common.Services;

public interface IConfigurationValidator
{
    IEnumerable<string> CollectValidationErrors(ProgramConfiguration configuration);
}
