// Stand-in for the outside Renmerix.CSContracts.SystemFailureException (an internal failure): called members only.
namespace Renmerix.CSContracts
{
    public partial class SystemFailureException : Exception
    {
        public SystemFailureException(string message) : base(message)
        {
        }
    }
}
