namespace System
{
	internal static class AssemblyVersionInformation
	{
		/// <summary>
		/// Constants consumed by assembly-level attributes; AssemblyVersion and AssemblyFileVersion
		/// are kept equal.
		/// </summary>
		internal const string AssemblyVersion = "5.9.0.0";
		internal const string AssemblyFileVersion = "5.9.0.0";
		internal const string AssemblyMetadata_githash = "67e4d9";
		internal const string AssemblyMetadata_buildConfiguration = "Release";
		internal const string AssemblyCopyright = "Copyright © 2015-2025 TordaNix Inc.";
		internal const string AssemblyCompany = "TordaNix Inc.";
		internal const string AssemblyTrademark = "TordaNix";
	}
}
