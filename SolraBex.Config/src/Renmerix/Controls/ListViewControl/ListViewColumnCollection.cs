/*
 * Stores list view columns and adds a shorthand that builds each column from its display name,
 * bound property name and width.
 */
using System.Collections.ObjectModel;

namespace Renmerix.Controls.ListViewControl
{
    internal class ListViewColumnCollection : Collection<ListViewColumn>
    {
        /// <summary>
        /// The default of 80 matches ListViewColumn.DefaultWidth.
        /// </summary>
        public void Add(string name, string propertyName, int width = ListViewColumn.DefaultWidth)
        {
            // Calling base.Add routes the new column through Collection's InsertItem, as any other
            // added item would.
            base.Add(new ListViewColumn(name, propertyName, width));
        }
    }
}
