/*
 * A text box with a custom template whose named parts are wired up in OnApplyTemplate. F4 runs an
 * action and Enter raises an event, and in both cases the normal key handling still follows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Renmerix.Wpf.Common.Utils;

/// <summary>
/// A text box that uses a custom template with a clickable border and a status border.
/// </summary>
internal sealed partial class TemplatedTextBox : TextBox
{
    private Border? _clearButton;
    private Border? _statusBorder;
    private EventHandler? _handler;
    private string _clearToolTip = ResourceLookup.rd(-1159786293);
    private string _status = string.Empty;

    public TemplatedTextBox()
    {
        // The template is set in the constructor, so OnApplyTemplate later finds its named parts.
        Template = (ControlTemplate)FindResource(ResourceLookup.rd(-1159783024));
    }

    /// <inheritdoc/>
    public override void OnApplyTemplate()
    {
        _clearButton = (Border?)GetTemplateChild(ResourceLookup.rd(-1159782807));
        // A template without this part is tolerated: the click and tooltip wiring is simply
        // skipped.
        if (_clearButton is not null)
        {
            _clearButton.MouseLeftButtonUp += OnClearButtonClicked;
            _clearButton.ToolTip = _clearToolTip;
        }

        _statusBorder = (Border?)GetTemplateChild(ResourceLookup.rd(-1159782873));
        if (_statusBorder is not null)
        {
            // The status border starts hidden.
            WpfUtil.SetVisibility(false, _statusBorder);
        }

        base.OnApplyTemplate();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if(e.Key == Key.F4)
        {
            ExecuteAction();
        }
        else if(e.Key == Key.Enter)
        {
            OnEnterPressed(EventArgs.Empty);
        }

        // The base call runs for every key, so the text box still handles F4 and Enter normally.
        base.OnKeyDown(e);
    }
}
