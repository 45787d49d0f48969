/*
 * Displays a parameter read-only in a 24-high box: the Parameter dependency property forwards each
 * new value to SetParameter, which shows the evaluated result once the parameter is evaluated and
 * its raw value otherwise.
 */
using Renmerix.Controls;
using Renmerix.CSContracts.Parameters;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Parameters
{
    /// <summary>
    /// Read-only view of a parameter's value or evaluated result.
    /// </summary>
    internal class ParameterResultViewControl : TextBoxEx
    {
        private ParameterBase _parameter;

        /// <summary>
        /// Initializes a new instance of the ParameterResultViewControl class.
        /// </summary>
        public ParameterResultViewControl()
        {
            Height = 24;
            base.IsReadOnly = true;
        }
        /// <summary>
        /// Binds two-way by default; WPF runs the callback only when the value actually changes, so
        /// assigning the same parameter again does not refresh the text.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(ParameterBase),
    typeof(ParameterResultViewControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ParameterChangedCallback)));

        static void ParameterChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((ParameterResultViewControl)obj).SetParameter((ParameterBase)args.NewValue);
        }

        public  ParameterBase  Parameter 
        {
            get { return (ParameterBase)GetValue(ParameterProperty); }
            set { this.SetValue(ParameterProperty, value); }
        }
        /// <summary>
        /// Can also be called directly; that updates the text but leaves the Parameter property
        /// unchanged. Null clears the text.
        /// </summary>
        public void SetParameter(ParameterBase value)
        {
            _parameter = value;

            if (_parameter != null)
            {
                Text = _parameter.IsEvaluated ? _parameter.EvaluatedValueToString() : _parameter.Value;
            }
            else
            {
                Text = string.Empty;
            }
        }
    }
}
