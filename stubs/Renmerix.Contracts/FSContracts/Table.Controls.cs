// Stand-in for the outside Renmerix.FSContracts.Table (a table and the tables it reads from): called members only.
namespace Renmerix.FSContracts
{
    public partial class Table
    {
        public string Name { get; set; } = string.Empty;

        public List<Table> Dependencies { get; } = new List<Table>();

        /// <summary>
        /// True when this table reading from <paramref name="table"/> would close a cycle, i.e. when
        /// <paramref name="table"/> is this table or reads from it directly or indirectly.
        /// </summary>
        public bool IsTableCyclicallyDependent(Table table)
        {
            var seen = new HashSet<Table>();
            var pending = new Stack<Table>();
            pending.Push(table);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                if (ReferenceEquals(current, this))
                {
                    return true;
                }
                if (current != null && seen.Add(current))
                {
                    foreach (var dependency in current.Dependencies)
                    {
                        pending.Push(dependency);
                    }
                }
            }
            return false;
        }
    }
}
