using System.Windows;
using System.Windows.Controls;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Commands;
using Renmerix.CSContracts.Parameters;
using Renmerix.Wpf.Common.Utils;

/// <summary>
/// A general purpose text box parameter control.
/// </summary>
internal sealed partial class TextParameterEditor2 : ParameterEditorBase
{
    private readonly Views.EditableTextBox _textBox;

    public TextParameterEditor2()
    {
        _textBox = new()
        {
            Height = 24,
        };
        _textBox.TextChanged += OnTextBoxTextChanged;

        // this is the center text box
        SetEditor(true, _textBox);
    }

    /// <summary>
    /// Gets or sets the parameter for this control (and any control for parameter types that inherit this one),
    /// and also updates and/or reconfigures the control based on the parameter info.
    /// </summary>
    public override ParameterBase? Parameter
    {
        get => base.Parameter;
        set
        {
            // The base setter runs first, so the read below returns the newly set parameter.
            base.Parameter = value;

            if (Parameter is not null)
            {
                // A null parameter leaves the current text in place instead of clearing it.
                Value = Parameter.Value;
            }

            // The additional data is applied even when the parameter is null.
            ApplyAdditionalData(value);
        }
    }

    /// <summary>
    /// Applies additional data of the given parameter to this control.
    /// 
    /// Also called at the end of the property setter in this class.
    /// </summary>
    public override void SetParameterForAdditionalData(ParameterBase parameter) => ApplyAdditionalData(parameter);

    /// <summary>
    /// Gets or sets the text displayed in the text box.
    /// </summary>
    public override string Value
    {
        get => _textBox.Text;
        // Setting Value raises the text box's TextChanged, which runs the same handler as typing
        // does.
        set => _textBox.Text = value;
    }

    /// <summary>
    /// Gets or sets whether the text is user-editable.
    /// </summary>
    public override bool IsReadOnly
    {
        get => _textBox.IsReadOnly;
        set => _textBox.IsReadOnly = value;
    }
}
