/*
 * Lets the user pick a time of day and converts between the shown selection and a 24-hour value.
 * The hour list is 1 to 12 with an AM/PM selector when the culture uses a designator, and 0 to 23
 * without one; minutes are two-digit strings in five-minute steps. GetHour and SetHour do the
 * 12-to-24-hour mapping.
 */
using Renmerix.CSContracts.Util;
using Renmerix.Wpf.Common.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    #region Helpers

    /// <summary>
    /// Time-of-day picker with optional AM/PM designator (shown only in a 12-hour culture).
    /// </summary>
    internal sealed partial class TimePicker : UserControl
    {
        private bool _designatorInUse;

        public TimePicker()
        {
            this.InitializeComponent();
            _designatorInUse = HelperUtil.IsAmPmTimeDesignatorInUse();
            HourSelector.ItemsSource = _designatorInUse ? CollectionUtil.IntList(1, 12) : CollectionUtil.IntList(0, 23);
            MinuteSelector.ItemsSource = CollectionUtil.IntList(0, 55, 5).Select(i => i.ToString("00"));
            HourSelector.SelectedIndex = 0;
            MinuteSelector.SelectedIndex = 0;
            AmPmSelector.SelectedIndex = 0;
            WpfUtil.SetVisibility(_designatorInUse, AmPmSelector);
        }

        public int GetHour()
        {
            var hour = (int)HourSelector.SelectedItem;

            if (_designatorInUse)
            {
                // Index 0 is AM: 12 AM becomes 0, and a PM hour below 12 gains 12, so 12 PM stays
                // 12 and 3 PM gives 15.
                if (AmPmSelector.SelectedIndex == 0)
                {
                    //am
                    if (hour == 12)
                    {
                        hour = 0;
                    }
                }
                else
                {
                    //pm
                    if (hour < 12)
                    {
                        hour += 12;
                    }
                }
                return hour;
            }

            return (int)HourSelector.SelectedItem;
        }

        public void SetHour(int hour)
        {
            if (_designatorInUse)
            {
                // Inverse of GetHour: 0 shows as 12 AM, 12 stays 12 PM, and 13 to 23 drop by 12,
                // so 15 shows as 3 PM.
                if (hour == 0)
                {
                    HourSelector.SelectedItem = 12;
                    AmPmSelector.SelectedIndex = 0;
                }
                else if (hour >= 12)
                {
                    HourSelector.SelectedItem = hour > 12 ? hour - 12 : hour;
                    AmPmSelector.SelectedIndex = 1;
                }
                else
                {
                    HourSelector.SelectedItem = hour;
                    AmPmSelector.SelectedIndex = 0;
                }
            }
            else
            {
                HourSelector.SelectedItem = hour;
            }
        }

        public int GetMinute()
        {
            return Convert.ToInt32(MinuteSelector.SelectedItem);
        }

        public void SetMinute(int minute)
        {
            // Matches the two-digit strings in the list, so 5 selects "05"; GetMinute turns that
            // string back into 5.
            MinuteSelector.SelectedItem = minute.ToString("00");
        }
    }

    #endregion Helpers
}
