/*
 * Generates documentation for a named project file from its data connectors.
 */
using Renmerix.CSContracts.DataConnectors;

namespace SolraBex.Common.Services;

public interface IProjectDocumentationService
{
    void GenerateDocumentation(string projectFileName, DataConnectorCollection dataConnectors);
}
