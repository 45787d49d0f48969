// Stand-in for the outside Renmerix.CSContracts.InputState types (the state handed to a project opened in another instance): called members only.
using Newtonsoft.Json;
using Renmerix.FSContracts;

namespace Renmerix.CSContracts.InputState
{
    public partial class InputState
    {
        public string ModuleName { get; set; } = string.Empty;

        public string TableName { get; set; } = string.Empty;

        public int ActionPosition { get; set; } = -1;

        public List<InputParameter> Parameters { get; } = new List<InputParameter>();

        public void SaveFile(string path)
        {
            var state = new
            {
                ModuleName,
                TableName,
                ActionPosition,
                Parameters = Parameters.Select(p => new { p.Name, Value = p.Value?.ToString() }).ToArray()
            };
            File.WriteAllText(path, JsonConvert.SerializeObject(state, Formatting.Indented));
        }
    }

    public partial class InputParameter
    {
        public InputParameter(string name, Cell value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public Cell Value { get; }
    }
}
