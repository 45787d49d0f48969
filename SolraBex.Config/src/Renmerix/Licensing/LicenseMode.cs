using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Renmerix.Licensing
{
	/// <summary>
	/// License validation mode.
	/// </summary>
	internal enum LicenseMode
	{
		/// <summary>
		/// No key mode (code requested, key not received). This mode is not functional
		/// one promotes user to enter key by clicking a link from the code. 
		/// </summary>
		NoKey,
		/// <summary>
		/// Using leases. This mode is functional.
		/// </summary>
		Lease,
		/// <summary>
		/// Using use keys, for deployments on computer not connected to the internet.
		/// </summary>
		UseKey
	}
}
