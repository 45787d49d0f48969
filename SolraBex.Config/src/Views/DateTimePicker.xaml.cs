/*
 * Combines a date picker and an hour-and-minute selector into one nullable DateTime with seconds
 * always zero. No selected date gives null, whatever the time selector shows.
 */
using System;
using System.Windows.Controls;

namespace Views
{
    internal sealed partial class DateTimePicker : UserControl
    {
        public DateTimePicker()
        {
            this.InitializeComponent();
        }

        public DateTime? GetSelectedDateTime()
        {
            var date = DatePicker.SelectedDate;

            if (!date.HasValue)
                return null;

            return new DateTime(date.Value.Year, date.Value.Month, date.Value.Day, TimeSelector.GetHour(), TimeSelector.GetMinute(), 0);
        }

        public void SetSelectedDateTime(System.DateTime? dateTime)
        {
            // A value with seconds never equals the current one, so it is applied and its seconds
            // are dropped.
            if (dateTime == GetSelectedDateTime())
                return;

            if (dateTime.HasValue)
            {
                DatePicker.SelectedDate = dateTime.Value.Date;
                TimeSelector.SetHour(dateTime.Value.Hour);
                TimeSelector.SetMinute(dateTime.Value.Minute);
            }
            else
            {
                // Clearing the date also resets the time to 00:00.
                DatePicker.SelectedDate = null;
                TimeSelector.SetHour(0);
                TimeSelector.SetMinute(0);
            }
        }
    }
}
