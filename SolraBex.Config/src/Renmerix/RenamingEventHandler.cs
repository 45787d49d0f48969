namespace Renmerix
{
	/// <summary>
	/// Occurs when a control needs to know what name to give to an element
	/// just about to be renamed (e.g. being a tolkin table in a table view).
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void RenamingEventHandler(object sender, RenamingEventArgs e);

}
