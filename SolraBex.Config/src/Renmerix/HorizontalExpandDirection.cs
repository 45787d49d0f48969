namespace Renmerix
{
	/// <summary>
	/// Represents a horizontal "growth" direction of the expanded view.
	/// </summary>
	internal enum HorizontalExpandDirection
	{
		/// <summary>
		/// A node expands leftward. 
		/// </summary>
		Left,
		/// <summary>
		/// A node expands rightward
		/// </summary>
		Right
	}
}
