namespace Renmerix
{
	/// <summary>
	/// Determines how connectors are displayed when the user selects a flow.
	/// </summary>
	internal enum MouseSelectionMode
	{
		/// <summary>
		/// Connectors to tags will be displayed after the user clicks a node.
		/// </summary>
		Click,
		/// <summary>
		/// Connectors to tags will be displayed when the user selects a node simply by hovering over it.
		/// </summary>
		Hover
	}
}
