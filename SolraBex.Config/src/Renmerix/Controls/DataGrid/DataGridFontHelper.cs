/*
 * Applies one of three table font sizes to a grid, with a matching row padding and column-width
 * ratio, then redraws it once.
 */
namespace Renmerix.Controls.DataGrid
{
    static class DataGridFontHelper
    {
        /// <summary>
        /// Rendering parameters are also adjusted, depending on the font size.
        /// </summary>
        public static void SetFontSize(DataGridControl dataGrid, TableFontSize tableFontSize)
        {
            // A value that matches no case keeps size 0, padding 0 and ratio 1.0.
            int size = 0, padding = 0;
            double adjustment = 1.0;
            switch (tableFontSize)
            {
                case TableFontSize.Small:
                    size = 11;
                    padding = 2;
                    adjustment = 1.0;
                    break;
                case TableFontSize.Medium:
                    size = 15;
                    padding = 3;
                    adjustment = 1.4;
                    break;
                case TableFontSize.Large:
                    size = 20;
                    padding = 4;
                    adjustment = 1.8;
                    break;
            }

            dataGrid.FontSize = size;
            dataGrid.RowPadding = padding;
            dataGrid.Columns.SetWidthAdjustmentRatio(adjustment);

            // Called once after all three settings change, so the grid redraws a single time.
            dataGrid.Update();
        }
    }
}
