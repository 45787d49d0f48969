namespace Renmerix
{
	/// <summary>
	/// Unsaved workflow restore options.
	/// </summary>
	internal enum RestoreUnsavedCopyOption
	{
		/// <summary>
		/// Implicit values 0, 1 and 2 follow member order.
		/// </summary>
		Restore,
		Discard,
		DecideLater
	}
}
