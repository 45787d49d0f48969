using System.Security.Cryptography;

namespace Renmerix
{
	/// <summary>
	/// Represents the direction in which to find dependencies of the present computation
	/// </summary>
	internal enum DependencyDirection
	{
		/// <summary>
		/// No dependency direction; also the default value of the enum.
		/// </summary>
		None=0,

		/// <summary>
		/// Dependencies of the active node, when viewing Inbound dependencies of a present node
		/// </summary>
		Outbound = 1,

		/// <summary>
		/// Computations that refer the present node
		/// </summary>
		Inbound = 2,
	}
}
