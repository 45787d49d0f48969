using System;
using System.Reflection;

// The following GUID is for the ID of the typelib if this project is exposed to COM;
[assembly: System.Runtime.InteropServices.Guid("FC21A916-230A-45DD-9C47-576BAA49C966")]

namespace System
{
    // The following values are filled in by the build script.
    // They are used by all assemblies in a build to version the binaries.
    // If you change them, you must change them manually for all assemblies.
	internal static class AssemblyVersionInformation
    {
        /// <summary>
        /// Assembly and file versions are kept equal here. The build script overwrites these
        /// constants, so edits made by hand must be repeated in every assembly.
        /// </summary>
        internal const string AssemblyVersion = "5.9.0.0";
        internal const string AssemblyFileVersion = "5.9.0.0";
        /// <summary>
        /// Records the source revision of the build, together with the configuration below.
        /// </summary>
        internal const string AssemblyMetadata_githash = "67e4d9";
        internal const string AssemblyMetadata_buildConfiguration = "Release";
        internal const string AssemblyCopyright = "Copyright © 2015-2025 TordaNix Inc.";
		internal const string AssemblyCompany = "TordaNix Inc.";
		internal const string AssemblyTrademark = "TordaNix";
	}
}
