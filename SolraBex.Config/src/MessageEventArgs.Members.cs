public sealed partial class MessageEventArgs
{
    private void SetMessage(string message) => _message = message;
}

public sealed partial class TextEventArgs
{
    private void SetMessage(string message) => _message = message;
}

public sealed partial class PathSelectedEventArgs
{
    private void SetSelectedPath(string selectedPath) => _selectedPath = selectedPath;
}

public sealed partial class PointSelectedEventArgs
{
    /// <summary>
    /// Keeps the caller's array, not a copy, so later changes to it show here.
    /// </summary>
    private void SetNames(string[] names) => this.names = names;

    /// <summary>
    /// Point is a struct, so its value is copied.
    /// </summary>
    private void SetPoint(global::System.Windows.Point point) => this.point = point;
}
