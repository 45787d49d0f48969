/*
 * Settings for running one project, filled in place by RunProjectBuilder.
 */
using System.Collections.Generic;

namespace SolraBex.Common.RunOptions;

public class RunProjectOptions : CommonRunOptions
{
	private string _projectFilename;
	private bool _generateDocumentation;
	private bool _generateReport;
	private string? _projectLogPath;
	private bool _runAsync;
	private bool _useLegacyParser;
	/// <summary>
	/// The list is created once and has no setter, so callers add to it in place rather than
	/// replace it. It stays empty when no parameter switch is given.
	/// </summary>
	private readonly List<CommandLineParameter> _parameters = new();

	public RunProjectOptions(string filename)
	{
		ProjectFilename = filename;
	}

	/// <summary>
	/// RunProjectBuilder stores an absolute path here, resolving relative names against the current
	/// directory.
	/// </summary>
	public string ProjectFilename { get => _projectFilename; set => _projectFilename = value; }
	public bool GenerateDocumentation { get => _generateDocumentation; set => _generateDocumentation = value; }
	public bool GenerateReport { get => _generateReport; set => _generateReport = value; }
	public string? ProjectLogPath { get => _projectLogPath; set => _projectLogPath = value; }
	public bool RunAsync { get => _runAsync; set => _runAsync = value; }
	public bool UseLegacyParser { get => _useLegacyParser; set => _useLegacyParser = value; }
	public List<CommandLineParameter> Parameters => _parameters;
}
