using System.ComponentModel;

namespace Renmerix
{
    /// <summary>
    /// Colors to render empty cells in.
    /// </summary>
	internal enum EmptyCellBackground
    {
        /// <summary>
        /// Description text is what a UI list built from DescriptionAttribute shows for each
        /// option.
        /// </summary>
        [Description("Very light gray")]
        VeryLightGray=0,
        [Description("Light gray")]
        LightGray = 1,
        [Description("Gray")]
        Gray=2
    }
}
