using System;

namespace System.Runtime.CompilerServices {
	/// <summary>
	/// The attribute emitted by C# 8.0 and higher compilers
	/// Indicates the nullability of the annotated type.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
		AllowMultiple = false,
		Inherited = false )]
	internal sealed class NullableAttribute : Attribute {
		/// <summary>
		/// One byte per nullability position; the single-byte constructor applies one flag to the
		/// whole type.
		/// </summary>
		public readonly byte[] NullableFlags;

		public NullableAttribute( byte c ) {
			// Wrapped into a one-element array so readers always see the same field shape.
			NullableFlags = new[] { c };
		}

		public NullableAttribute( byte[] c ) {
			// The array is stored as given, not copied.
			NullableFlags = c;
		}
	}

	/// <summary>
	/// Emitted by C# 8.0 and higher compilers to indicate nullability available for referenced elements
	/// </summary>
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate,
		AllowMultiple = false,
		Inherited = false )]
	internal sealed class NullableContextAttribute : Attribute {
		/// <summary>
		/// Default nullability for the annotated scope, used where no NullableAttribute is present.
		/// </summary>
		public readonly byte Flag;

		public NullableContextAttribute( byte c ) {
			Flag = c;
		}
	}
}
