internal sealed partial class ChoiceItem
{
    private object? _tag;
    private bool _isChecked;
    private bool _isEnabled;
    private string _name = string.Empty;
    private string _displayName = string.Empty;

    /// <summary>
    /// The tag defaults to null; the checked, enabled and tag values are stored through their
    /// setter methods, not by writing the fields directly.
    /// </summary>
    public ChoiceItem(string name, string displayName, bool isChecked, bool isEnabled, object? tag = null)
    {
        Name = name;
        DisplayName = displayName;
        SetIsChecked(isChecked);
        SetIsEnabled(isEnabled);
        SetTag(tag);
    }

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public string DisplayName
    {
        get => _displayName;
        set => _displayName = value;
    }

    public override string ToString()
    {
        // Shows DisplayName unless it is null or empty, so an item built with name "x" and display
        // name "" prints as "x".
        return string.IsNullOrEmpty(DisplayName) ? Name : DisplayName;
    }
}
