using System;

/// <summary>
/// Event data that carries a message.
/// </summary>
public sealed partial class MessageEventArgs : EventArgs
{
    /// <summary>
    /// Event data that carries a message.
    /// </summary>
    public MessageEventArgs()
    {
    }

    /// <summary>
    /// Event data that carries a message.
    /// </summary>
    /// <param name="message">The line of text to carry.</param>
    public MessageEventArgs(string message)
    {
        // The message is applied through a helper rather than assigned to the field directly.
        SetMessage(message);
    }

    private bool _handled = false;
    private string _message = string.Empty;
}
