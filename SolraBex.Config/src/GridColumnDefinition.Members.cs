using System.Windows;

internal sealed partial class GridColumnDefinition
{
    private void ayh(double width) => _width = width;

    private void ayh(string binding) => _binding = binding;

    private void ayh(TextAlignment alignment) => _alignment = alignment;

    private void ayi(string bindingPath) => _bindingPath = bindingPath;
}
