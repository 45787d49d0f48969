// Stand-in for the outside Renmerix.CSContracts.CancelObjectEventArgs (cancellable event data carrying an object): called members only.
using System.ComponentModel;

namespace Renmerix.CSContracts
{
    public partial class CancelObjectEventArgs : CancelEventArgs
    {
        public CancelObjectEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; }
    }
}
