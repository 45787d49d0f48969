namespace Renmerix.Reorder;
using CSContracts.Util;
using Renmerix.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// An item displayed in the reorder list.
/// </summary>
internal class ReorderDisplayItem
{
	/// <summary>
	/// Constructs this object.
	/// </summary>
	/// <param name="untitledIndex">The index if 1..n which will</param>
	/// <param name="untitledText">The text to use instead of "Untitled".</param>
	public ReorderDisplayItem(int untitledIndex, string untitledText)
	{
		// This form has no Text. DisplayText builds the label from UntitledText and the index
		// instead.
		UntitledIndex = untitledIndex;
		UntitledText = untitledText;
	}

	/// <summary>
	/// Constructs this object.'
	/// </summary>
	/// <param name="text">The text of the display item.</param>
	public ReorderDisplayItem(string text)
	{
		Text = text;
	}

	/// <summary>
	/// Gets or sets the image.
	/// </summary>
	/// <value>
	/// The image.
	/// </value>
	public ImageSource Image
	{ get; set; }

	/// <summary>
	/// Gets or sets the image tool tip.
	/// </summary>
	/// <value>
	/// The image tool tip.
	/// </value>
	public string ImageToolTip
	{ get; set; }

	/// <summary>
	/// Gets or sets the untitled index.
	/// </summary>
	/// <value>
	/// The untitled index.
	/// </value>
	public int? UntitledIndex
	{ get; set; }

	/// <summary>
	/// Gets the untitled text.
	/// </summary>
	/// <value>
	/// The untitled text.
	/// </value>
	public string UntitledText
	{ get; set; } = "Untitled";

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <value>
	/// The text.
	/// </value>
	public string Text
	{ get; set; } = string.Empty;

	/// <summary>
	/// Gets the display text.
	/// </summary>
	/// <value>
	/// The display text.
	/// </value>
	public string DisplayText
	{
		get
		{
			// A null index means the item has a real title, so Text is shown unchanged.
			if (UntitledIndex == null)
			{
				return Text;
			}
			// For example, an index of 3 with the default text gives "Untitled 3".
			return string.Format("{0} {1}", UntitledText, UntitledIndex.Value);
		}
	}
}
