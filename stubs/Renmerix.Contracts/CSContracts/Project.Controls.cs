// Stand-in for the outside Renmerix.CSContracts project model (Project, Module): called members only.
namespace Renmerix.CSContracts
{
    public partial class Project
    {
        public string FilePath { get; set; } = string.Empty;

        public List<Module> Modules { get; } = new List<Module>();

        public Module FindModule(string moduleName)
        {
            return Modules.FirstOrDefault(m => string.Equals(m.Name, moduleName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public partial class Module
    {
        public string Name { get; set; } = string.Empty;

        public List<Actions.ActionBase> Actions { get; } = new List<Actions.ActionBase>();
    }
}
