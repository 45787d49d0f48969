using Renmerix.Controls.DateTimeControls;
using Renmerix.CSContracts.Parameters;
using Renmerix.CSContracts.Util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Parameters
{
    /// <summary>
    /// UI representation of a date parameter.
    /// </summary>
    internal class DateParameterValueControl : ParameterValueControlBase
    {
        private readonly DatePickerEx _dteValue;

        /// <summary>
        /// Initializes a new instance of the DateParameterValueControl class.
        /// </summary>
        public DateParameterValueControl()
        {
            _dteValue = new DatePickerEx
            {
                Height = 24
            };

            _dteValue.SelectedDateChanged += dteValue_SelectedDateChanged;

            // Builds the titled layout only after the picker exists and its handler is attached,
            // so the picker becomes the last grid row.
            Initialize(true, _dteValue);
        }

        private void dteValue_SelectedDateChanged(object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The picker can change before a parameter is assigned; the value then goes only to
            // ValueChanged listeners.
            if (Parameter != null)
            {
                Parameter.Value = Value;
            }

            OnValueChanged(e);
        }

        /// <summary>
        /// Gets or sets the parameter this control is representing.
        /// </summary>
        public override Renmerix.CSContracts.Parameters.ParameterBase Parameter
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
                    // Setting the picker's date here raises SelectedDateChanged, which writes the
                    // formatted value back to the parameter and raises ValueChanged.
                    Value = base.Parameter.Value;
                }
            }
        }

        /// <summary>
        /// Validates the value the user entered.
        /// </summary>
        /// <param name="beforeMessageCallback">
        /// The message box is about to open after validation failed.
        /// </param>
        /// <returns>Valid parameter or not.</returns>
        public override bool Validate(Action beforeMessageCallback = null)
        {
            // Passes true to the picker's own validation and lets it show the message box after
            // the callback.
            return _dteValue.Validate(true, beforeMessageCallback);
        }

        /// <summary>
        /// Gets or sets the value this control is representing.
        /// </summary>
        public override string Value
        {
            get
            {
                // Goes through DateParameter formatting so the stored string has the same form
                // that GetDateValue reads back.
                return DateParameter.FormatDateValue(_dteValue.SelectedDate);
            }
            set
            {
                _dteValue.SelectedDate = DateParameter.GetDateValue(value);
            }
        }
    }
}
