/*
 * Holds the state of one row in the name check selector: the raw name, optional display text, a
 * caller's tag, whether it is checked, and whether it was selected but not among the available
 * names.
 */
using System;

namespace Renmerix.Controls.NameSelector
{
    internal class NameCheckSelectorItem
    {
        public string Name { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public object Tag { get; set; }

        public bool IsSelected { get; set; }

        public bool IsMissing { get; set; }

        public NameCheckSelectorItem(string name, string displayName, bool isSelected, bool isMissing, object tag = null)
        {
            Name = name;
            DisplayName = displayName;
            IsSelected = isSelected;
            IsMissing = isMissing;
            Tag = tag;
        }

        /// <summary>
        /// A null or empty display name falls back to Name, so a row always shows some text when it
        /// has a name.
        /// </summary>
        public override string ToString()
        {
            return String.IsNullOrEmpty(DisplayName) ?
                Name :
                DisplayName;
        }
    }
}
