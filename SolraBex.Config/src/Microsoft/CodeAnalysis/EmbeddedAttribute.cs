#nullable enable

using System;

namespace Microsoft.CodeAnalysis {
	/// <summary>
	/// An attribute that indicates that a type or method is a polyfill and included in many assemblies. Tooling can
	/// choose to exclude this and treat it as an implementation detail.
	/// </summary>
	internal sealed class EmbeddedAttribute : Attribute {
		/// <summary>
		/// Marker attribute only; it carries no data.
		/// </summary>
		public EmbeddedAttribute() { }
	}
}
