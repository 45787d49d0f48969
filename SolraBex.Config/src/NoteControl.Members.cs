using System.Diagnostics;
using System.Windows;

internal sealed partial class NoteControl
{
    /// <summary>
    /// Shows a new note: the text block shows it (clipped at its maximum height) and the tooltip
    /// holds the whole text.
    /// </summary>
    private static void OnNoteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (NoteControl)d;
        control._text = (string?)e.NewValue ?? string.Empty;
        control._noteText.Text = control._text;
        control._toolTipText.Text = control._text;
        control._noteText.ToolTip = string.IsNullOrEmpty(control._text) ? null : control._toolTip;
    }

    /// <summary>
    /// Follows the note's link, if it has one, in the default browser.
    /// </summary>
    private void OnLinkClick(object sender, RoutedEventArgs e)
    {
        if (_link == null || string.IsNullOrEmpty(_link.Url)) return;

        Process.Start(new ProcessStartInfo(_link.Url) { UseShellExecute = true });
    }
}
