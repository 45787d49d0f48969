using System;

namespace Renmerix
{
    /// <summary>
    /// An exception thrown by an operation, with the name of the operation if known.
    /// </summary>
    public class OperationExceptionEventArgs : EventArgs
    {
        public OperationExceptionEventArgs(Exception exception, string operation)
        {
            Exception = exception;
            Operation = operation;
        }

        public Exception Exception { get; }

        public string Operation { get; }
    }
}
