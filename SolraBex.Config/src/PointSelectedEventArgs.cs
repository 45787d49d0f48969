public sealed partial class PointSelectedEventArgs : global::System.EventArgs
{
    private global::System.Windows.Point point;
    private string[] names = global::System.Array.Empty<string>();

    /// <summary>
    /// Names are set before the point; names starts as an empty array, so the field is never null
    /// before SetNames runs.
    /// </summary>
    public PointSelectedEventArgs(string[] names, global::System.Windows.Point point)
    {
        SetNames(names);
        SetPoint(point);
    }
}
