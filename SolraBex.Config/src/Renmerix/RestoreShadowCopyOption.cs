namespace Renmerix
{
	/// <summary>
	/// Shadow copy restore actions.
	/// </summary>
	internal enum RestoreShadowCopyOption
	{
		/// <summary>
		/// Member order fixes the implicit values 0, 1 and 2.
		/// </summary>
		Restore,
		Discard,
		Save
	}
}
