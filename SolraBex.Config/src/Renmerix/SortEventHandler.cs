namespace Renmerix
{
	/// <summary>
	/// Requests to sort according to the given arguments.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void SortEventHandler(object sender, SortChangedEventArgs e);
}
