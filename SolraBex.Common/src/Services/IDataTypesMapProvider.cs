/*
 * Exposes a data types map and a method to initialize it, reporting success.
 */
using Renmerix.CSContracts.Database;

namespace SolraBex.Common.Services;

public interface IDataTypesMapProvider
{
    DataTypesMap DataTypesMap { get; }

    bool InitializeDataTypesMap();
}
