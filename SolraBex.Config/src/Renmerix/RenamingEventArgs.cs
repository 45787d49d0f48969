using System;

namespace Renmerix
{
    /// <summary>
    /// The element about to be renamed; a handler sets the name to give it.
    /// </summary>
    public class RenamingEventArgs : EventArgs
    {
        public RenamingEventArgs(object element, string name)
        {
            Element = element;
            Name = name;
        }

        public object Element { get; }

        public string Name { get; set; }
    }
}
