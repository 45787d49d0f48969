/*
 * A TextBox that replaces its template with one from resources and wires two optional template
 * borders, an action button and a clear button, to mouse handlers. F4 runs the action and Enter
 * raises the enter event. Every text change refreshes the buttons, while a flag can hold back the
 * base change notification.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

internal sealed partial class ClearableTextBox : TextBox
{
    private bool m_hasValue;
    private bool m_isValid;

    // The template buttons
    private Border m_actionButton;
    private Border m_clearButton;

    // Suppresses the text changed notification
    private bool m_suppressTextChanged;

    // Raised when Enter is pressed
    private EventHandler m_enterPressed;

    private string m_value = string.Empty;
    private string m_caption = ResourceLookup.GetString(-1159782961);
    private string m_placeholder = ResourceLookup.GetString(-1159783007);
    private bool m_showActionButton = true;
    private bool m_showClearButton = true;
    private string m_lastValue = string.Empty;
    private readonly ImageSource m_actionImage = StyleLookup.GetImage(ResourceLookup.GetString(-1159782998));
    private readonly ImageSource m_clearImage = StyleLookup.GetImage(ResourceLookup.GetString(-1159783033));
    private string m_prefix = string.Empty;
    private string m_suffix = string.Empty;
    private bool m_isEditable = true;

    /// <summary>
    /// Ctor
    /// </summary>
    public ClearableTextBox()
    {
        // Setting Template here means OnApplyTemplate later resolves its named parts from this
        // template. FindResource throws if the key is missing.
        Template = (ControlTemplate)FindResource(ResourceLookup.GetString(-1159783024));
        // Loaded shares OnActivated with the action button's mouse-up, so the activation path also
        // runs when the control loads.
        Loaded += OnActivated;
    }

    public override void OnApplyTemplate()
    {
        m_actionButton = (Border)GetTemplateChild(ResourceLookup.GetString(-1159782807));
        // GetTemplateChild returns null when the template lacks the part, so each button is
        // optional. The cast throws if the part exists but is not a Border.
        if (m_actionButton != null)
        {
            m_actionButton.MouseLeftButtonUp += OnActivated;
            m_actionButton.ToolTip = ResourceLookup.GetString(-1159782848);
        }

        m_clearButton = (Border)GetTemplateChild(ResourceLookup.GetString(-1159782873));
        if (m_clearButton != null)
        {
            m_clearButton.MouseLeftButtonUp += OnClearButtonClicked;
            m_clearButton.ToolTip = ResourceLookup.GetString(-1159782850);
        }

        UpdateButtons();
        base.OnApplyTemplate();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Neither key sets e.Handled, and base.OnKeyDown still runs afterwards.
        if (e.Key == Key.F4)
        {
            ExecuteAction();
        }
        else if (e.Key == Key.Enter)
        {
            OnEnterPressed(EventArgs.Empty);
        }

        base.OnKeyDown(e);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        // UpdateButtons runs even while suppressed. The suppression skips only the base call,
        // which raises TextChanged for subscribers.
        UpdateButtons();
        if (!m_suppressTextChanged)
        {
            base.OnTextChanged(e);
        }
    }
}
