/*
 * Joins a date picker and a time box into one nullable DateTime at minute precision. Seconds are
 * always zero.
 */
using System;
using System.Windows.Controls;

namespace Renmerix.Controls.DateTimeControls
{
    /// <summary>
    /// Interaction logic for DateTimeBox.xaml
    /// </summary>
    internal partial class DateTimeBox : UserControl
    {
        public DateTimeBox()
        {
            InitializeComponent();
        }

        public DateTime? SelectedDateTime
        {
            // The date part comes from ctlDate and the time from ctlTime: a picked day with Hour
            // 14 and Minute 5 gives that day at 14:05:00.
            get => ctlDate.SelectedDate is null ? (DateTime?)null : new DateTime(ctlDate.SelectedDate.Value.Year, ctlDate.SelectedDate.Value.Month, ctlDate.SelectedDate.Value.Day, ctlTime.Hour, ctlTime.Minute, 0);
            set
            {
                // A value with non-zero seconds never equals the getter's result, so it is always
                // written.
                if (SelectedDateTime == value) return;

                if (value.HasValue)
                {
                    ctlDate.SelectedDate = value.Value.Date;
                    ctlTime.Hour = value.Value.Hour;
                    ctlTime.Minute = value.Value.Minute;
                }
                else
                {
                    // A null date alone makes the getter return null, and the time is reset to
                    // 00:00.
                    ctlDate.SelectedDate = null;
                    ctlTime.Hour = 0;
                    ctlTime.Minute = 0;
                }
            }
        }
    }
}
