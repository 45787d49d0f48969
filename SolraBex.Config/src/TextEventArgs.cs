using System;

/// <summary>
/// Event data that carries a line of text.
/// </summary>
public sealed partial class TextEventArgs : EventArgs
{
    /// <summary>
    /// Event data that carries a line of text.
    /// </summary>
    public TextEventArgs()
    {
    }

    /// <summary>
    /// Event data that carries a line of text.
    /// </summary>
    /// <param name="message">The text to carry.</param>
    public TextEventArgs(string message)
    {
        // The message is applied through a helper rather than assigned to the field directly.
        SetMessage(message);
    }

    private bool _handled = false;
    private string _message = string.Empty;
}
