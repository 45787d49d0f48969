/*
 * Displays a parameter as read-only text: setting the Parameter dependency property, directly or
 * through a binding, fires the change callback, which stores the parameter and rewrites Text.
 */
using System.Windows;
using Renmerix.CSContracts.Parameters;

namespace Views
{
    /// <summary>
    /// Read-only box showing a parameter's evaluated value, or its raw value when not evaluated.
    /// </summary>
    internal sealed class ParameterTextBox : ParameterBoxBase
    {
        private ParameterBase parameter;

        public ParameterTextBox()
        {
            Height = 24d;
            IsReadOnly = true;
        }

        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register(
            "Parameter",
            typeof(ParameterBase),
            typeof(ParameterTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnParameterChanged));

        private static void OnParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ParameterTextBox)d).UpdateText((ParameterBase)e.NewValue);
        }

        public ParameterBase Parameter
        {
            get => (ParameterBase)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        public void UpdateText(ParameterBase value)
        {
            parameter = value;
            if (parameter != null)
            {
                // An evaluated parameter shows its evaluated value as text, otherwise its raw
                // Value; a null parameter empties the box.
                Text = parameter.IsEvaluated ? parameter.EvaluatedValueToString() : parameter.Value;
                return;
            }

            Text = string.Empty;
        }
    }
}
