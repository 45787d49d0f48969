namespace Renmerix
{
	/// <summary>
	/// Represents board resizing mode.
	/// </summary>
	internal enum MouseResizeMode
	{
		/// <summary>
		/// None.
		/// </summary>
		None,
		/// <summary>
		/// Resizing towards left.
		/// </summary>
		Left, 
		/// <summary>
		/// Resizing towards right.
		/// </summary>
		Right, 
		/// <summary>
		/// Resizing towards top.
		/// </summary>
		Top, 
		/// <summary>
		/// Resizing towards bottom.
		/// </summary>
		Bottom, 
		/// <summary>
		/// Resizing towards top left.
		/// </summary>
		TopLeft, 
		/// <summary>
		/// Resizing towards top right.
		/// </summary>
		TopRight, 
		/// <summary>
		/// Resizing towards bottom left.
		/// </summary>
		BottomLeft, 
		/// <summary>
		/// Resizing towards bottom right.
		/// </summary>
		BottomRight
	}
}
