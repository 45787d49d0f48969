/*
 * Flags for how code touches a collection; values can be combined.
 */
using System;

namespace SolraBex.Config.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Equals 2 | 4 = 6, so it also includes the ModifyExistingContent bit.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
