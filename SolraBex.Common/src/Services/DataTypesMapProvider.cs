/*
 * Loads the data types mapping table on first use and caches it. InitializeDataTypesMap tries
 * three file locations in order and reads the first that exists. It also hands the loaded map to
 * DataTypesMapStorage so code outside this instance can reach it. On any failure it logs the
 * error, clears the cache and returns false.
 */
using Renmerix.CSContracts.Database;
using SolraBex.Common.Configuration;
using System;
using System.IO;
using System.Linq;

namespace SolraBex.Common.Services;

/// <summary>Provider for the config values and mapping table</summary>
public class DataTypesMapProvider : IDataTypesMapProvider
{
	private readonly ProgramConfiguration _configuration;
	private DataTypesMap? _dataTypesMap;

	public DataTypesMapProvider(ProgramConfiguration configuration)
	{
		_configuration = configuration;
	}

	/// <summary>
	/// get the types map object
	/// </summary>
	public DataTypesMap DataTypesMap
	{
		get
		{
			// While the map is null, each read of this property tries the load again.
			if (_dataTypesMap is null)
			{
				InitializeDataTypesMap();
			}

			return _dataTypesMap!;
		}
	}


	/// <summary>
	/// Initialize the static types mapping object
	/// </summary>
	public bool InitializeDataTypesMap()
	{
		try
		{
			// The order sets priority: first the configured path, then the default file name in
			// the program data folder, then the same name in the current directory. A null or
			// missing configured path is skipped, because File.Exists returns false for it.
			var candidatePaths = new[]
				{
					_configuration.DataTypesMapPath,
					Path.Combine(PathService.ProgramDataFolder, DataTypesMap.DefaultDataTypesMapFilename),
					Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), DataTypesMap.DefaultDataTypesMapFilename))
				};

			string? foundPath = candidatePaths.FirstOrDefault(File.Exists);

			if (foundPath is null)
			{
				throw new Exception(@$"Failed to initialize DataTypesMap from any of the attempted locations: {string.Join("; ", candidatePaths)}.  Set datatypes_path in renmerix.json or place file in one of these locations.");
			}

			_dataTypesMap = new();
			_dataTypesMap.ReadFile(foundPath, path: PathService.ProgramDataFolder);

			DataTypesMapStorage.StoreDataTypesMap(_dataTypesMap);

			return true;
		}
		catch (Exception ex)
		{
			_dataTypesMap = null;
			Renmerix.CSContracts.Logging.Loggers.App.Error(ex, "Failed to initialize DataType Map");
			return false;
		}
	}
}
