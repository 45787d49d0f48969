namespace Renmerix.Errors
{
	/// <summary>
	/// Determines which control presents runtime events.
	/// </summary>
	public enum RuntimeEventControlMode
	{
		/// <summary>
		/// Explicit values keep stored settings stable when members are reordered.
		/// </summary>
		ErrorsDialog = 0,
		Sidebar = 1,
		Launcher = 2,
	}
}
