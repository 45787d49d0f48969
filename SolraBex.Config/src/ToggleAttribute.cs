using System;

/// <summary>
/// Carries an enabled state for the attributed element.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class ToggleAttribute : Attribute
{
    /// <summary>
    /// Applying the attribute without arguments gives true through the chained constructor.
    /// </summary>
    private readonly bool _isEnabled;

    /// <summary>
    /// Initializes a new instance of the <see cref="ToggleAttribute"/> class in the enabled state.
    /// </summary>
    public ToggleAttribute() : this(true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ToggleAttribute"/> class with the specified enabled state.
    /// </summary>
    /// <param name="isEnabled">A value indicating whether the toggle is on.</param>
    public ToggleAttribute(bool isEnabled)
    {
        _isEnabled = isEnabled;
    }
}
