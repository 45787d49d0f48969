/*
 * Edits a text parameter in a text box placed by the base class below a title row. Typing writes
 * the text back into the bound parameter and then raises ValueChanged. Assigning Parameter copies
 * its value into the box and switches the box between single-line and multi-line layouts by the
 * TextParameter's MultiLine flag.
 */
using Renmerix.Controls;
using Renmerix.CSContracts.Parameters;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Parameters
{
    /// <summary>
    /// UI representation of a text parameter.
    /// </summary>
    internal class TextParameterValueControl : ParameterValueControlBase
    {
        private readonly TextBoxEx _txtValue;

        /// <summary>
        /// Initializes a new instance of the TextParameterValueControl class.
        /// </summary>
        public TextParameterValueControl()
        {
            // Height 24 matches the single-line layout that SetTextBoxProperties applies later.
            _txtValue = new TextBoxEx
            {
                Height = 24
            };
            _txtValue.TextChanged += txtValue_TextChanged;

            // True asks the base class for a title row above the box.
            Initialize(true, _txtValue);
        }

        /// <summary>
        /// The parameter is updated before ValueChanged is raised, so subscribers read the new
        /// value from it.
        /// </summary>
        private void txtValue_TextChanged(object sender, EventArgs e)
        {
            if (Parameter != null)
            {
                Parameter.Value = Value;
            }

            OnValueChanged(e);
        }

        /// <summary>
        /// Gets or sets the parameter this control is representing.
        /// </summary>
        public override ParameterBase Parameter
        {
            get
            {
                return base.Parameter;
            }
            set
            {
                base.Parameter = value;

                if (base.Parameter != null)
                {
                    Value = base.Parameter.Value;
                }

                // Also called for null, which SetTextBoxProperties ignores, so the previous layout
                // stays.
                SetTextBoxProperties(value);
            }
        }

        /// <summary>
        /// Set parameter for additional data, like side content dockpanel for text parameters.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public override void SetParameterForAdditionalData(ParameterBase parameter)
        {
            // Only adjusts the layout; the bound parameter and the box text are left unchanged.
            SetTextBoxProperties(parameter);
        }

        /// <summary>
        /// Parameters that are not a TextParameter leave the current layout untouched.
        /// </summary>
        private void SetTextBoxProperties(ParameterBase parameter)
        {
            TextParameter textParameter = parameter as TextParameter;
            if (textParameter != null)
            {
                if (textParameter.MultiLine)
                {
                    _txtValue.AcceptsReturn = true;
                    _txtValue.AcceptsTab = true;
                    _txtValue.TextWrapping = TextWrapping.Wrap;
                    // Multi-line is 72 high, three single-line heights, with wrapping, Enter and
                    // Tab accepted and a scroll bar shown as needed.
                    _txtValue.Height = 72;
                    // FindResource throws when the style key is not found in the resource lookup.
                    _txtValue.Style = (Style)FindResource("RenmerixTextBoxStyle");
                    _txtValue.Padding = new Thickness(0);
                    _txtValue.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    _txtValue.AcceptsReturn = false;
                    _txtValue.AcceptsTab = false;
                    _txtValue.TextWrapping = TextWrapping.NoWrap;
                    _txtValue.Height = 24;
                    _txtValue.Style = (Style)FindResource("RenmerixSingleLineTextBoxStyle");
                    _txtValue.Padding = new Thickness(0, 3, 0, 3);
                    _txtValue.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value this control is representing.
        /// </summary>
        public override string Value
        {
            get
            {
                // Returns the raw box text; Validate is not overridden, so the base class accepts
                // any text.
                return _txtValue.Text;
            }
            set
            {
                _txtValue.Text = value;
            }
        }
    }
}
