namespace Renmerix
{
	/// <summary>
	/// Represents mouse operation mode in editing flow graph.
	/// </summary>
	internal enum MouseOperation
	{
		/// <summary>
		/// Not performing operation.
		/// </summary>
		None,
		/// <summary>
		/// Moving node or board, link or vertex.
		/// </summary>
		Move,
		/// <summary>
		/// Resizing board.
		/// </summary>
		Resize
	}
}
