/*
 * Private setters storing a column's width, binding, binding path and text alignment as given,
 * with no check on width.
 */
using System.Windows;

internal sealed partial class GridColumnDefinition
{
    private void SetWidth(double width) => _width = width;

    private void SetBinding(string binding) => _binding = binding;

    private void SetAlignment(TextAlignment alignment) => _alignment = alignment;

    private void SetBindingPath(string bindingPath) => _bindingPath = bindingPath;
}
