/*
 * Shows a boolean parameter as a bold check box labelled with the parameter's display name, and
 * keeps the box and the parameter's string value in step both ways. Assigning Parameter loads the
 * box from the parameter. Each click or check writes "true" or "false" back and raises a
 * value-changed notification.
 */
using Renmerix.CSContracts.Parameters;
using Renmerix.Util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Parameters
{
    internal class CheckBoxParameterValueControl : ParameterValueControlBase
    {
        readonly Controls.CheckBoxEx _chkValue;
        public CheckBoxParameterValueControl()
        {
            _chkValue = ControlFactories.CreateCheckBox(margin: new Thickness(0, 5, 0, 5), click: chkValue_CheckedUnchecked, checked_: chkValue_CheckedUnchecked);
            _chkValue.FontWeight = FontWeights.Bold;
            Initialize(false, _chkValue);
        }

        /// <summary>
        /// Null when no parameter is set or it is another parameter type, which makes the
        /// write-back and the load below do nothing.
        /// </summary>
        private CheckBoxParameter? CastedParameter => Parameter as CheckBoxParameter;

        private void chkValue_CheckedUnchecked(object? sender, EventArgs e)
        {
            if (CastedParameter is not null)
                Parameter.Value = Value;
            // Raised even when no check box parameter is attached, so listeners hear every toggle.
            OnValueChanged(e);
        }

        public override ParameterBase Parameter
        {
            get => base.Parameter;
            set
            {
                base.Parameter = value;
                if (CastedParameter is not null)
                {
                    _chkValue.Content = CastedParameter.DisplayName;
                    // Changing IsChecked here can fire the checked handler, which writes the same
                    // value straight back to the parameter.
                    Value = CastedParameter.Value;
                }
            }
        }

        public override string Value
        {
            get
            {
                return _chkValue.IsChecked!.Value ? "true" : "false";
            }
            set
            {
                // A null result from the conversion leaves the box unchecked.
                _chkValue.IsChecked = CheckBoxParameter.SafeGetBooleanValue(value).GetValueOrDefault();
            }
        }

        public override void SetTitle(string title)
        {
            // Only the label changes; a later Parameter assignment replaces this title with the
            // display name.
            _chkValue.Content = title;
        }
    }
}
