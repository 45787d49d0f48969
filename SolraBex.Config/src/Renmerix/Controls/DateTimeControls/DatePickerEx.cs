/*
 * A date picker that takes its own and its calendar's styles from named resources, opens the
 * calendar on F4, can switch its text box to editable input, and validates a required date.
 * MakeEditable relies on OnApplyTemplate having stored the template's text box, so it applies the
 * template first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Renmerix.Controls.DateTimeControls
{
    internal class DatePickerEx : DatePicker
    {
        private DatePickerTextBox _textBox;

        public DatePickerEx()
        {
            Style = (Style) FindResource("RenmerixDatePickerStyle");
            CalendarStyle = (Style) FindResource("RenmerixCalendarStyle");
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The base handler runs first; F4 then only forces the drop-down open.
            if (e.Key == Key.F4)
            {
                IsDropDownOpen = true;
            }
        }

        public override void OnApplyTemplate()
        {
            _textBox = (DatePickerTextBox) GetTemplateChild("PART_TextBox");
            _textBox.IsUndoEnabled = false;
            base.OnApplyTemplate();
        }

        public void MakeEditable()
        {
            // Building the template runs OnApplyTemplate, so _textBox is set before it is changed
            // below.
            ApplyTemplate();
            _textBox.IsReadOnly = false;
            _textBox.Style = (Style) FindResource("DatePickerTextBoxNoWatermark");
        }

        public bool Validate(bool required = true, Action beforeMessageCallback = null)
        {
            if (required)
            {
                if (!SelectedDate.HasValue)
                {
                    // The callback runs before focus and the message, so callers can bring the
                    // control into view first.
                    beforeMessageCallback?.Invoke();
                    Focus();
                    MessageBoxHelper.ErrorMessageBox("Please select a date.", this);
                    return false;
                }   
            }
            return true;
        }
    }
}
