/*
 * Holds the name and value of one command-line parameter; the constructor sets only these two, so
 * ParameterType and Mode keep their default enum values until assigned.
 */
namespace SolraBex.Common.RunOptions;

public class CommandLineParameter
{
	private string _name = string.Empty;
	private string _value = string.Empty;

	public CommandLineParameter(string name, string value)
	{
		Name = name;
		Value = value;
	}

	public string Name { get => _name; set => _name = value; }
	public string Value { get => _value; set => _value = value; }
	public Renmerix.Engine.ParameterValueType ParameterType { get; set; }
	public Renmerix.Engine.ParameterAssignMode Mode { get; set; }
}
