// Stand-in for the outside Renmerix.CSContracts.Locations navigable locations (project, module, action): called members only.
using Renmerix.CSContracts.Actions;

namespace Renmerix.CSContracts.Locations
{
    /// <summary>
    /// A location inside a project file that can be opened.
    /// </summary>
    public partial class NavigableLocation : Location
    {
        public NavigableLocation(string description, string projectPath)
            : base(description)
        {
            ProjectPath = projectPath ?? string.Empty;
        }

        public string ProjectPath { get; }

        public bool IsInProject(Project project)
        {
            return project != null && string.Equals(ProjectPath, project.FilePath ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }

    public partial class ModuleLocation : NavigableLocation
    {
        public ModuleLocation(string description, string projectPath, string moduleName)
            : base(description, projectPath)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; }

        public Module FindModule(Project project)
        {
            return project?.FindModule(ModuleName);
        }
    }

    public partial class ActionLocation : NavigableLocation
    {
        public ActionLocation(string description, string projectPath, string moduleName, string tableName, int position)
            : base(description, projectPath)
        {
            ModuleName = moduleName;
            TableName = tableName;
            Position = position;
        }

        public string ModuleName { get; }

        public string TableName { get; }

        /// <summary>
        /// The zero-based position of the action among the actions of its table.
        /// </summary>
        public int Position { get; }

        public ActionBase FindAction(Project project)
        {
            Module module = project?.FindModule(ModuleName);
            return module?.Actions
                .Where(a => string.Equals(a.Table?.Name, TableName, StringComparison.OrdinalIgnoreCase))
                .ElementAtOrDefault(Position);
        }
    }
}
