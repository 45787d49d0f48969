/*
 * Edits a text parameter through a ClearableTextBox of height 24 with a localized placeholder and
 * the clear button hidden. Value and IsReadOnly pass straight through to the box, and assigning
 * Parameter copies the parameter's value in.
 */
using Renmerix.CSContracts.Parameters;

internal sealed partial class TextParameterEditor : ParameterEditorBase
{
    // The text box
    private readonly ClearableTextBox m_textBox;

    // Ctor
    public TextParameterEditor()
    {
        m_textBox = new ClearableTextBox { Height = 24 };
        m_textBox.SetPlaceholder(GetLocalizedString(ResourceLookup.GetString(-1159790093)));
        m_textBox.SetClearButtonVisible(false);
        m_textBox.TextChanged += OnTextBoxTextChanged;
        SetEditorContent(true, m_textBox);
    }

    public override ParameterBase Parameter
    {
        get => base.Parameter;
        set
        {
            base.Parameter = value;
            // Reads base.Parameter back after assigning it, so a null parameter leaves the box's
            // current text in place.
            if (base.Parameter != null)
            {
                Value = base.Parameter.Value;
            }
        }
    }

    public override string Value
    {
        get => m_textBox.GetValue();
        set => m_textBox.SetValue(value);
    }

    public override bool IsReadOnly
    {
        get => m_textBox.GetReadOnly();
        set => m_textBox.SetReadOnly(value);
    }
}
