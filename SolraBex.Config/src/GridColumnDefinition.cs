using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// This class defines a column's data and rendering behavior.
/// </summary>
internal sealed partial class GridColumnDefinition
{
    /// <summary>
    /// This class defines a column's data and rendering behavior.
    /// </summary>
    public GridColumnDefinition()
    {
        // Every instance created through this overload starts with a width of 80.
        SetWidth(80);
    }

    /// <summary>
    /// This class defines a column's data and rendering behavior.
    /// </summary>
    public GridColumnDefinition(string name, string binding) : this()
    {
        Name = name;

        // With this overload the binding string also serves as the binding path.
        SetBinding(binding);
        SetBindingPath(binding);
    }

    /// <summary>
    /// This class defines a column's data and rendering behavior.
    /// </summary>
    public GridColumnDefinition(string name, string binding, double width)
    {
        // This overload does not chain to the parameterless constructor, so the width of 80 is not
        // applied first.
        Name = name;
        SetBinding(binding);
        SetBindingPath(binding);
        SetWidth(width);
    }

    /// <summary>
    /// This class defines a column's data and rendering behavior.
    /// </summary>
    public GridColumnDefinition(string name, string binding, double width, TextAlignment align)
    {
        Name = name;
        SetBinding(binding);
        SetBindingPath(binding);
        SetWidth(width);
        SetAlignment(align);
    }

    /// <summary>
    /// This class defines a column's data and rendering behavior.
    /// </summary>
    public GridColumnDefinition(string name, string binding, string bindingPath, double width, TextAlignment align)
    {
        Name = name;
        SetBinding(binding);
        // Only this overload lets the binding path differ from the binding string.
        SetBindingPath(bindingPath);
        SetWidth(width);
        SetAlignment(align);
    }

    /// <summary>
    /// Column title.
    /// </summary>
    public string Name
    {
        get => _name;
        set => _name = value;
    }
    private string _name = string.Empty;

    private string _bindingPath = string.Empty;

    private string _binding = string.Empty;

    private double _width;

    private Brush? _foreground;

    private TextAlignment _alignment = TextAlignment.Left;

    /// <summary>
    /// Null means the column is not sorted.
    /// </summary>
    private ListSortDirection? _sortDirection;
}
