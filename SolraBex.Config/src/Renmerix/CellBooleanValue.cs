namespace Renmerix
{
    /// <summary>
    /// Boolean values that can populate a grid cell.
    /// </summary>
	internal enum CellBooleanValue
    {
        /// <summary>
        /// True is the zero value, so a default CellBooleanValue reads as True.
        /// </summary>
        True=0,
        False=1,
    }
}
