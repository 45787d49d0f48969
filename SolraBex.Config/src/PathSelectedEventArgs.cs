using System;


public sealed partial class PathSelectedEventArgs
    : EventArgs
{
    /// <summary>
    /// Starts as an empty path, and the result defaults to success until changed.
    /// </summary>
    private string _selectedPath = string.Empty;
    private bool _ok = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="PathSelectedEventArgs"/> class.
    /// </summary>
    public PathSelectedEventArgs()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PathSelectedEventArgs"/> class.
    /// </summary>
    public PathSelectedEventArgs(string selectedPath)
    {
        // The path goes through its setter rather than straight into the field.
        SetSelectedPath(selectedPath);
    }
}
