using System;
#nullable enable
namespace Renmerix.Controls.DataGrid {
	/// <summary>Mode of the sort indicator</summary>
	internal enum DataGridSortIndicatorType {

		/// <summary>The none</summary>
		None,

		/// <summary>The ascending</summary>
		Ascending,

		/// <summary>The descending</summary>
		Descending
	}

	/// <summary>Type of column reorder indicator</summary>
	internal enum DataGridHighlightType {

		/// <summary>The none</summary>
		None,

		/// <summary>Solid line</summary>
		SolidLine,

		/// <summary>
		/// Dotted line reorder indicator.
		/// </summary>
		DottedLine
	}
}
