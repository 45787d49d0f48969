/*
 * Named entry that holds a list of UI elements, a list of key gestures, a change handler and
 * dirty, validated and active flags.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Renmerix.CSContracts;


/// <summary>
/// A part of the wizard.
/// </summary>
public partial class MenuEntry
{
    private bool _isDirty;
    private bool _validated;
    private bool _isActive;
    private ObjectEventHandler? _onChanged;
    private string _name = string.Empty;
    private List<UIElement> _uiItems = new();
    private List<KeyGesture> _keyGestures = new();

    public MenuEntry()
    {
    }

    public MenuEntry(string name, List<UIElement> uiItems, List<KeyGesture>? keyGestures = null)
    {
        Name = name;
        AddItems(uiItems);

        // Gestures are optional, and a null list skips adding them.
        if (keyGestures != null)
        {
            AddItems(keyGestures);
        }

        // Initialize runs only after the items and gestures are added; the parameterless
        // constructor never calls it.
        Initialize();
    }

    public string Name
    {
        get => _name;
        private set => _name = value;
    }

    public override string ToString() => Name;
}
