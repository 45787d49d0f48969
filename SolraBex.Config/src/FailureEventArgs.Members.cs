using System;

public sealed partial class FailureEventArgs
{
    private void SetValue(Exception? exception) => _exception = exception;

    private void SetValue(string? message) => _message = message;
}
