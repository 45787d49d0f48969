// Stand-in for the outside Renmerix.CSContracts.Actions.ActionBase (a module action): called members only.
using Renmerix.CSContracts.Errors;
using Renmerix.FSContracts;

namespace Renmerix.CSContracts.Actions
{
    public partial class ActionBase
    {
        public Table Table { get; set; }

        public List<Error> Errors { get; } = new List<Error>();

        public Error[] GetErrors()
        {
            return Errors.ToArray();
        }
    }
}
