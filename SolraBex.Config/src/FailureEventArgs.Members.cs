/*
 * Private setters keeping an optional exception and message, null allowed.
 */
using System;

public sealed partial class FailureEventArgs
{
    private void SetException(Exception? exception) => _exception = exception;

    private void SetMessage(string? message) => _message = message;
}
