/*
 * Edits a text parameter with a text box whose text is the parameter's string value. Assigning
 * Parameter loads its value into the box, and text changes go to a handler hooked up in the
 * constructor.
 */
using Renmerix.CSContracts.Parameters;


/// <summary>
/// Editor for a text parameter
/// </summary>
internal sealed partial class TextParameterEditor3
    : ParameterEditorBase
{
    private readonly TemplatedTextBox _textBox;

    public TextParameterEditor3()
    {
        _textBox = new TemplatedTextBox { Height = 24 };
        _textBox.TextChanged += OnTextBoxTextChanged;
        SetEditor(true, _textBox);
    }

    public override ParameterBase? Parameter
    {
        get => base.Parameter;
        set
        {
            // The base setter runs first so the getter returns the new parameter; a null parameter
            // leaves the text as it was.
            base.Parameter = value;

            if (Parameter is not null)
            {
                Value = Parameter.Value;
            }
        }
    }

    public override string? Value
    {
        get => _textBox.GetText();
        set => _textBox.SetText(value);
    }

    public override bool IsReadOnly
    {
        get => _textBox.GetIsReadOnly();
        set => _textBox.SetIsReadOnly(value);
    }
}
