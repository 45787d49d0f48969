/*
 * Edits a date parameter with a date picker, converting between the picker's selected date and the
 * parameter's string value through DateParameter's format and parse helpers. Assigning Parameter
 * loads its value into the picker, and date changes go to a handler hooked up in the constructor.
 */
using System;
using System.Windows.Controls;
using Renmerix.CSContracts.Parameters;
using Views;


/// <summary>
/// Editor for a datetime parameter
/// </summary>
internal sealed partial class DateParameterEditor
    : ParameterEditorBase
{
    private readonly StyledDatePicker _editor;


    /// <summary>
    /// Initializes a new instance of the <see cref="DateParameterEditor" /> class.
    /// </summary>
    public DateParameterEditor()
    {
        _editor = new StyledDatePicker { Height = 24 };
        _editor.SelectedDateChanged += OnEditorSelectedDateChanged;
        SetEditor(true, _editor);
    }


    public override ParameterBase? Parameter
    {
        get => base.Parameter;
        set
        {
            // The base setter runs first so the Parameter getter returns the new value; a null
            // parameter leaves the picker's date as it was.
            base.Parameter = value;

            if (Parameter is not null)
            {
                Value = Parameter.Value;
            }
        }
    }

    /// <summary>
    /// Validation is handed to the picker, and the optional action is passed through to it.
    /// </summary>
    public override bool Validate(Action? e = null) => _editor.ValidateSelectedDate(true, e);

    public override string? Value
    {
        get => DateParameter.FormatDateValue(_editor.SelectedDate);
        set => _editor.SelectedDate = DateParameter.GetDateValue(value);
    }

    public override bool IsReadOnly
    {
        get => _editor.GetIsReadOnly();
        set => _editor.SetIsReadOnly(value);
    }
}
