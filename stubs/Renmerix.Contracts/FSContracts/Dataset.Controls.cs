// Stand-in for the outside Renmerix.FSContracts data types (MetaDataset, Dataset, Cell): called members only.
namespace Renmerix.FSContracts
{
    public partial class MetaDataset
    {
        public Dataset Dataset { get; set; }

        public bool Calculated { get; set; }

        public static bool IsCalculated(MetaDataset mds)
        {
            return mds != null && mds.Calculated;
        }
    }

    public partial class Dataset
    {
        public List<string> ColumnNames { get; } = new List<string>();
    }

    public partial class Cell
    {
        public Cell(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
