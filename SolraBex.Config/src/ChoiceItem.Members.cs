internal sealed partial class ChoiceItem
{
    private void Apply(bool isChecked) => _isChecked = isChecked;

    private void Apply(object? tag) => _tag = tag;

    private void SetIsEnabled(bool isEnabled) => _isEnabled = isEnabled;
}
