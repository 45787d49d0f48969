using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Represents a <see langword="MenuItem"/> that reacts to changes of its enabled state.
/// </summary>
internal sealed partial class EnabledMenuItem : MenuItem
{
    /// <summary>
    /// Represents a <see langword="MenuItem"/> that reacts to changes of its enabled state.
    /// </summary>
    public EnabledMenuItem()
    {
        // Subscribed once in the constructor, so the handler runs on every enabled-state change
        // for the lifetime of the item.
        IsEnabledChanged += OnIsEnabledChanged;
    }
}
