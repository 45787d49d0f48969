internal sealed partial class ChoiceItem
{
    /// <summary>
    /// Setters only store the value; they raise nothing and check nothing.
    /// </summary>
    private void SetIsChecked(bool isChecked) => _isChecked = isChecked;

    private void SetTag(object? tag) => _tag = tag;

    private void SetIsEnabled(bool isEnabled) => _isEnabled = isEnabled;
}
