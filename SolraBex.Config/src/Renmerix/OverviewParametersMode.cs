namespace Renmerix
{
    /// <summary>
    /// Determines which table parameters to display on Table Overview
    /// </summary>
	internal enum OverviewParametersMode {
        /// <summary>
        /// Display both calculated and constant table parameters
        /// </summary>
        All, 
        /// <summary>
        /// Display only constant table parameters
        /// </summary>
        Constant, 
        /// <summary>
        /// Display only calculated table parameters
        /// </summary>
        Calculated 
    }
}
