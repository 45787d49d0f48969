/*
 * Edits a check-box parameter through a bold check box. Assigning Parameter copies the parameter's
 * display name and value into the box, and Value converts between the checked state and one of two
 * resource strings.
 */
using System.Windows;
using System.Windows.Media;
using Renmerix.CSContracts.Parameters;
using Views;

internal sealed partial class CheckBoxParameterEditor : ParameterEditorBase
{
    // The check box
    private readonly DraggableCheckBox m_checkBox;

    // Ctor
    public CheckBoxParameterEditor()
    {
        // Both event handlers passed to the factory are OnCheckedChanged, so either event reaches
        // the same callback.
        m_checkBox = ControlFactory.Create((object)null, (bool?)false, new Thickness(0, 5, 0, 5), (object)null, HorizontalAlignment.Left, VerticalAlignment.Center, new RoutedEventHandler(OnCheckedChanged), new RoutedEventHandler(OnCheckedChanged));
        m_checkBox.FontWeight = FontWeights.Bold;
        SetEditorContent(false, m_checkBox);
    }

    public override ParameterBase Parameter
    {
        get => base.Parameter;
        set
        {
            base.Parameter = value;
            // If this returns null, the box's content and checked state stay as they were.
            if (GetCheckBoxParameter() != null)
            {
                m_checkBox.Content = GetCheckBoxParameter().DisplayName;
                Value = GetCheckBoxParameter().Value;
            }
        }
    }

    public override string Value
    {
        get
        {
            // This reads IsChecked.Value, so the box must hold true or false; a null
            // (indeterminate) state would throw InvalidOperationException.
            if (!m_checkBox.IsChecked.Value)
            {
                return ResourceLookup.GetString(-1159790310);
            }

            return ResourceLookup.GetString(-1159790098);
        }
        // GetValueOrDefault turns a null result into false, so this setter stores true or false
        // and never the indeterminate state.
        set => m_checkBox.IsChecked = CheckBoxParameter.SafeGetBooleanValue(value).GetValueOrDefault();
    }

    public override bool IsReadOnly
    {
        get => base.IsReadOnly;
        set
        {
            base.IsReadOnly = value;
            m_checkBox.IsEnabled = !value;
            // The foreground brush is looked up again by resource key on every assignment,
            // whichever way the flag is set.
            m_checkBox.Foreground = (Brush)FindResource(ResourceLookup.GetString(-1159784433));
        }
    }
}
