/*
 * Builds fixed paths under the machine-wide common application data folder and creates the folders
 * the program writes to. Every path is built from ManufacturerFolder, through ProgramDataFolder,
 * so changing the root moves all of them. The two GetActual methods read paths straight from the
 * configuration without the defaults defined here. EnsureFoldersCreated must run before anything
 * writes logs into these folders.
 */
using System;
using System.IO;

namespace SolraBex.Common.Services
{
    /// <summary>
    /// Fixed locations under the common application data folder. Each getter recomputes its path on
    /// every call.
    /// </summary>
    public static class PathService
    {
        public const string ConfigProgramName = "SolraBex.Config.exe";

        /// <summary>
        /// Root of every other path in this class; the special folder is resolved again on each
        /// access.
        /// </summary>
        public static string ManufacturerFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VelroVex");

        public static string ProgramDataFolder
        {
            get
            {
                return Path.Combine(ManufacturerFolder, "Renmerix.NET");
            }
        }

        public static string OtherLogsFolder
        {
            get
            {
                return Path.Combine(ProgramDataFolder, "OtherLogs");
            }
        }

        public static string ConfigPath
        {
            get
            {
                return Path.Combine(ProgramDataFolder, "renmerix.json");
            }
        }

        /// <summary>
        /// EnsureFoldersCreated does not create this folder or the Repository folder, so whatever
        /// uses them must handle their absence.
        /// </summary>
        public static string CredVaultPath
        {
            get
            {
                return Path.Combine(ProgramDataFolder, "cp");
            }
        }

        public static string ApplicationLogFolder
        {
            get
            {
                return Path.Combine(ProgramDataFolder, "AppLogs");
            }
        }

        public static string DefaultRepoPath
        {
            get
            {
                return Path.Combine(ProgramDataFolder, "Repository");
            }
        }

        public static string DefaultLicenseKeyPath
        {
            get
            {
                return Path.Combine(ProgramDataFolder, "LicenseKey.txt");
            }
        }

        /// <summary>
        /// Returns the configured path only, with an empty string when unset, and never falls back
        /// to DefaultLicenseKeyPath.
        /// </summary>
        public static string GetActualLicensePath(Configuration.ProgramConfiguration config) => config.LicenseKeyPath ?? string.Empty;

        /// <summary>
        /// Returns an empty string when unset, unlike RepositoryManager, which falls back to
        /// DefaultRepoPath.
        /// </summary>
        public static string GetActualRepositoryPath(Configuration.ProgramConfiguration config)
        {
            // Null becomes an empty string, but a whitespace-only path is returned as it is,
            // whereas RepositoryManager treats whitespace as unset.
            return config.FileRepositoryPath ?? string.Empty;
        }

        /// <summary>
        /// Creates folders parent first, because later paths sit inside ProgramDataFolder. Any
        /// failure logs to ETW and ends the process with exit code 501, so callers never see an
        /// exception.
        /// </summary>
        public static void EnsureFoldersCreated()
        {
            // Each folder has its own try block, so the logged message names the exact folder
            // whose creation failed.
            try
            {
                if (!Directory.Exists(ManufacturerFolder))
                {
                    Directory.CreateDirectory(ManufacturerFolder);
                }
            }
            catch (Exception exc)
            {
                ApplicationLog.EtwLogError("Failed to create folder '" + ManufacturerFolder + "'. " + exc.Message);
                // Environment.Exit does not return, so once a folder fails, the folders after it
                // are never attempted.
                Environment.Exit(SolraBexExitCodes.InvalidConfiguration);
            }

            try
            {
                if (!Directory.Exists(ProgramDataFolder))
                {
                    Directory.CreateDirectory(ProgramDataFolder);
                }
            }
            catch (Exception exc)
            {
                ApplicationLog.EtwLogError("Failed to create folder '" + ProgramDataFolder + "'. " + exc.Message);
                Environment.Exit(SolraBexExitCodes.InvalidConfiguration);
            }

            try
            {
                // The two log folders both sit directly in ProgramDataFolder, so only the parent
                // must come first; their order relative to each other is free.
                if (!Directory.Exists(ApplicationLogFolder))
                {
                    Directory.CreateDirectory(ApplicationLogFolder);
                }
            }
            catch (Exception exc)
            {
                ApplicationLog.EtwLogError("Failed to create folder '" + ApplicationLogFolder + "'. " + exc.Message);
                Environment.Exit(SolraBexExitCodes.InvalidConfiguration);
            }

            try
            {
                if (!Directory.Exists(OtherLogsFolder))
                {
                    Directory.CreateDirectory(OtherLogsFolder);
                }
            }
            catch (Exception exc)
            {
                ApplicationLog.EtwLogError("Failed to create folder '" + OtherLogsFolder + "'. " + exc.Message);
                Environment.Exit(SolraBexExitCodes.InvalidConfiguration);
            }
        }
    }
}
