/*
 * Event data that pairs an exception with an optional message; both are stored through setter
 * methods when it is built.
 */
using System;


public sealed partial class FailureEventArgs
    : EventArgs
{
    private Exception? _exception;
    private string _message = string.Empty;

    public FailureEventArgs(Exception exception, string? message = null)
    {
        SetException(exception);
        SetMessage(message);
    }
}
