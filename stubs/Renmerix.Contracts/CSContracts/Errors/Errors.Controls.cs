// Stand-in for the outside Renmerix.CSContracts.Errors types, the members the error controls call (project membership, call and licence errors).
using Renmerix.CSContracts.Locations;
using Renmerix.CSContracts.Parameters;

namespace Renmerix.CSContracts.Errors
{
    public partial class RuntimeEvent
    {
        /// <summary>
        /// An event without a navigable location counts as belonging to the project at hand.
        /// </summary>
        public bool IsInProject(Project project)
        {
            return !(Location is NavigableLocation navigableLocation) || navigableLocation.IsInProject(project);
        }

        public string GetProjectPath()
        {
            return (Location as NavigableLocation)?.ProjectPath ?? string.Empty;
        }
    }

    public partial class Error
    {
        public Exception InnerException => Exception?.InnerException;
    }

    /// <summary>
    /// An error raised in a called module, with the parameters the call passed and those it left at their defaults.
    /// </summary>
    public partial class CallError : Error
    {
        public CallError(string message, Location location, ModuleLocation calledLocation,
            ParameterCollection overriddenParameters, ParameterCollection defaultParameters)
            : base(message, location)
        {
            CalledLocation = calledLocation;
            OverriddenParameters = overriddenParameters ?? new ParameterCollection();
            DefaultParameters = defaultParameters ?? new ParameterCollection();
        }

        public ModuleLocation CalledLocation { get; }

        public ParameterCollection OverriddenParameters { get; }

        public ParameterCollection DefaultParameters { get; }

        public bool HasParameters => OverriddenParameters.Count > 0;
    }

    /// <summary>
    /// An error raised because the licence does not allow what was attempted.
    /// </summary>
    public partial class LicenseError : Error
    {
        public LicenseError(string message, Location location = null)
            : base(message, location)
        {
        }
    }
}
