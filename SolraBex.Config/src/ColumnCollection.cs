using System.Collections.ObjectModel;
using Renmerix.Controls.DataGrid;
using Views;


/// <summary>
/// Strongly-typed list of DataGridColumns that attaches each inserted column to its grid.
/// </summary>
internal sealed class ColumnCollection
    : Collection<DataGridColumn>
{
    private readonly DataGridControl _dataGrid;
    /// <summary>
    /// Every inserted column gets this ratio; it is fixed at one and never changed here.
    /// </summary>
    private readonly double _widthAdjustmentRatio = 1;

    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnCollection"/> class.
    /// </summary>
    /// <param name="dataGrid">
    /// The grid to which the columns belong.
    /// </param>
    public ColumnCollection(DataGridControl dataGrid)
    {
        _dataGrid = dataGrid;
    }

    /// <summary>
    /// Called before an item is added to the collection.
    /// </summary>
    protected override void InsertItem(int index, DataGridColumn item)
    {
        // Each column is attached to the owning grid before insertion, so no column sits in the
        // collection without its grid.
        item.DataGrid = _dataGrid;
        item.WidthAdjustmentRatio = _widthAdjustmentRatio;
        base.InsertItem(index, item);
    }
}
