namespace Renmerix
{
	/// <summary>
	/// Controls how the column bar is calculated
	/// </summary>
	internal enum ColumnBarAggregationType {

		/// <summary>
		/// Maximal value is the sum of all positive values and the absolute value of the sum 
		/// of all negative values if any. Default mode.
		/// </summary>
		Sum = 0,

		/// <summary>
		/// Maximal value is the minimal (i.e. most negative) value.
		/// </summary>
		Min = 1,

		/// <summary>
		/// Maximal value is the maximal value (i.e. most positive)
		/// </summary>
		Max = 2,

		/// <summary>
		/// Maximal value is the average value.
		/// </summary>
		Avg = 3
	}
}
