/*
 * Two flag sets, combinable by bitwise OR, describing how and where implicit use applies.
 */
using System;

namespace SolraBex.Config.Annotations
{ 
	[Flags]
	public enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Combines 1 | 2 | 4 = 7.
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		Access = 1,
		Assign = 2,
		InstantiatedWithFixedConstructorSignature = 4,
		InstantiatedNoFixedConstructorSignature = 8,
	}

	[Flags]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Same value, 1, as Itself.
		/// </summary>
		Default = Itself,
		Itself = 1,
		Members = 2,
		WithInheritors = 4,
		/// <summary>
		/// Equals 1 | 2 = 3.
		/// </summary>
		WithMembers = Itself | Members
	}
}
