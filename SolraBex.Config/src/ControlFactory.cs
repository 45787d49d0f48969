using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Creates the controls that the root-level views build in code.
/// </summary>
internal static partial class ControlFactory
{
    /// <summary>
    /// A radio button with the given caption; the handler, if any, runs on every click.
    /// </summary>
    public static RadioButton CreateRadioButton(string content,
        Thickness? margin = null,
        VerticalAlignment vAlignmnet = VerticalAlignment.Center,
        RoutedEventHandler clickhandler = null)
    {
        var radioButton = new RadioButton
        {
            Content = content,
            Margin = margin ?? new Thickness(0),
            VerticalAlignment = vAlignmnet
        };
        if (clickhandler != null)
        {
            radioButton.Click += clickhandler;
        }
        return radioButton;
    }
}
