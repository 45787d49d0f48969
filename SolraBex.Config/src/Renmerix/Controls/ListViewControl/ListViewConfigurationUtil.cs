/*
 * Copies column widths between a list view and a stored list of integers, in column order, so
 * saved widths can be put back on the columns later.
 */
using Renmerix.CSContracts.Configuration;
using Renmerix.CSContracts.Util;

namespace Renmerix.Controls.ListViewControl
{
    internal static class ListViewConfigurationUtil
    {
        public static void ReadListViewColumnWidths(ListViewControl listView, IntListConfiguration config)
        {
            if (CollectionUtil.IsListNullOrEmpty(config.Values))
            {
                return;
            }

            // Stored values beyond the column count are ignored, and columns beyond the stored
            // count keep their current width. A stored value of zero or less becomes 100, so [120,
            // 0] gives widths 120 and 100.
            for (int i = 0; i <= config.Values.Count - 1; i++)
            {
                if (i > listView.Columns.Count - 1)
                {
                    break;
                }
                else
                {
                    if (config.Values[i] <= 0)
                    {
                        listView.Columns[i].Width = 100;
                    }
                    else
                    {
                        listView.Columns[i].Width = config.Values[i];
                    }
                }
            }
        }

        public static void SaveListViewColumnWidths(ListViewControl listView, IntListConfiguration config)
        {
            if (listView.Columns.Count == 0)
            {
                return;
            }

            // The stored list is replaced as a whole. Widths are cast to int, so 87.6 is saved as
            // 87. When there are no columns, the old values are left untouched.
            config.Values.Clear();
            for (int i = 0; i <= listView.Columns.Count - 1; i++)
            {
                config.Values.Add((int)listView.Columns[i].Width);
            }
        }
    }
}
