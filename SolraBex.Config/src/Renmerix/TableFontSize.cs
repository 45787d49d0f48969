namespace Renmerix
{
    /// <summary>
    /// Font size for text in grids.
    /// </summary>
	internal enum TableFontSize
    {
        /// <summary>
        /// Explicit values keep stored settings stable if members are reordered.
        /// </summary>
        Small = 0,
        Medium = 1,
        Large = 2,
    }
}
