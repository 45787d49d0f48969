using Renmerix.Util;

namespace Renmerix {
	/// <summary>
	/// Represents an event that is raised when the user drops something on a control. The event args
	/// are filtered to the acceptable items only, i.e. those that are specified in the flags.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void FileDropEventHandler(object sender, FileDropEventArgs e);

}
