/*
 * Lets the user pick an hour and a minute from combo boxes, in 12-hour form with an AM/PM box or
 * in 24-hour form, as HelperUtil reports. Hour always takes and returns 0 to 23 and converts to
 * and from the shown hour and AM/PM pair. Minute items are two-digit strings, converted to and
 * from int.
 */
using System.Linq;
using System.Windows.Controls;
using Renmerix.CSContracts.Util;

namespace Renmerix.Controls.DateTimeControls
{
    internal partial class TimeBox : UserControl
    {
        private const string MinuteFormat = "00";
        private readonly bool _useAmPmDesignator;

        public TimeBox()
        {
            InitializeComponent();

            //configure items for comboboxes
            _useAmPmDesignator = HelperUtil.IsAmPmTimeDesignatorInUse();
            // The 12-hour list runs 1 to 12, the 24-hour list 0 to 23.
            cboHour.ItemsSource = _useAmPmDesignator ? CollectionUtil.IntList(1, 12, 1) : CollectionUtil.IntList(0, 23, 1);
            // Minutes come as two-digit strings, "00" to "59", so Minute can select any minute.
            cboMinute.ItemsSource = CollectionUtil.IntList(0, 59, 1).Select(obj => obj.ToString(MinuteFormat));

            //Default to index 0 or render item blank if bind from viewmodel happens before control load event
            cboHour.SelectedIndex = 0;
            // Defaults show "00" minutes and the first hour, 1 in 12-hour form or 0 otherwise.
            cboMinute.SelectedIndex = 0;
            cboAmPm.SelectedIndex = 0;

            //set drop downs
            WpfUtil.SetVisibility(_useAmPmDesignator, cboAmPm);
        }

        public int Hour
        {
            get
            {
                // An hour must be selected, since the item is unboxed to int.
                int hour = (int)cboHour.SelectedItem;
                if (_useAmPmDesignator)
                {
                    // Index 0 is AM, index 1 PM.
                    if (cboAmPm.SelectedIndex == 0)
                    { //AM
                        // 12 AM is midnight, hour 0.
                        if (hour == 12)
                        {
                            hour = 0;
                        }
                    } 
                    else
                    { //PM
                        // 3 PM gives 15; 12 PM stays 12, noon.
                        if (hour < 12)
                        {
                            hour += 12;
                        }
                    }
                    return hour;
                }
                else
                {
                    return (int)cboHour.SelectedItem;
                }
            }
            set
            {
                if (_useAmPmDesignator)
                {
                    // Midnight shows as 12 AM.
                    if (value == 0)
                    {
                        cboHour.SelectedItem = 12;
                        cboAmPm.SelectedIndex = 0;
                    } 
                    else if (value == 12)
                    {
                        // Noon shows as 12 PM.
                        cboHour.SelectedItem = 12;
                        cboAmPm.SelectedIndex = 1;
                    }
                    else if (value > 12)
                    {
                        // For example 17 shows as 5 PM.
                        cboHour.SelectedItem = value - 12;
                        cboAmPm.SelectedIndex = 1;
                    }
                    else
                    {
                        // Hours 1 to 11 show unchanged as AM.
                        cboHour.SelectedItem = value;
                        cboAmPm.SelectedIndex = 0;
                    }
                }
                else
                {
                    cboHour.SelectedItem = value;
                }
            }
        }

        public int Minute
        {
            // Converts the selected string, so "05" gives 5.
            get => System.Convert.ToInt32(cboMinute.SelectedItem);
            // The value is formatted as "00" to match the item strings.
            set => cboMinute.SelectedItem = value.ToString(MinuteFormat);
        }
    }
}
