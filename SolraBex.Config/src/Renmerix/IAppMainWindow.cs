namespace Renmerix {
	/// <summary>
	/// Represents the app main window for the sake of blocking UI input.
	/// </summary>
	internal interface IAppMainWindow {

		/// <summary>
		/// Blocks input to all UI related to this MW.
		/// </summary>
		void BlockInput();

		/// <summary>
		/// Unblocks input to all UI related to this MW.
		/// </summary>
		void UnblockInput();

	}
}
