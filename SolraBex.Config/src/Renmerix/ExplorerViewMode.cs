namespace Renmerix
{
    /// <summary>
    /// Determines default view mode for the FlowExplorer.
    /// </summary>
	internal enum ExplorerViewMode
    {
        /// <summary>
        /// Shows tags in each Board
        /// </summary>
        Boards =0,
        /// <summary>
        /// Shows computations
        /// </summary>
        Computations = 1,
    }
}
