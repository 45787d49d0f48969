namespace Renmerix
{
	/// <summary>
	/// Represents location of the dropdown button in combined color buttons that comprise of two joined parts.
	/// One part opens the color picker (or specified dialog), while the other displays the last picked color.
	/// The dropdown button is typically at the side of the control and can be either the left or right side of it.
	/// </summary>
	internal enum ColorButtonOrientation
	{
		/// <summary>No dropdown button, popup dialog but contains both - the dropdown opens predefined colors and the other part opens an advanced color picker dialog</summary>
		LeftRight=0,
		/// <summary>Dropdown button on the left, opens advanced color picker.</summary>
		Left=1,
		/// <summary>Dropdown button on the right, opens advanced color picker</summary>
		Right=2,
	}
}
