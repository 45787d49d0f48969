namespace Renmerix
{
	/// <summary>
	/// Represents a vertical "growth" direction of the expanded view.
	/// </summary>
    internal enum VerticalExpandDirection
	{
		/// <summary>
		/// A node expands upward. 
		/// </summary>
		Up,
		/// <summary>
		/// A node expands downward
		/// </summary>
		Down
	}
}
