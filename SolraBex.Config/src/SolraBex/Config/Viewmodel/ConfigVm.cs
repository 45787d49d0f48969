using System.Collections.Generic;
using System.Threading.Tasks;
using SolraBex.Common.Configuration;
using SolraBex.Common.Services;
using Renmerix.CSContracts.Encryption;

namespace SolraBex.Config.Viewmodel
{
    /// <summary>
    /// The configuration being edited. Current is the ProgramConfiguration instance the services
    /// were built with, so their previews, tests and licence checks see the unsaved edits. Edited
    /// server space passwords are kept here, keyed by URL and space, until Save writes them to the
    /// credential vault.
    /// </summary>
    public class ConfigVm
    {
        private readonly IDesktopCredentialVault _credentialVault;
        private readonly Dictionary<(string Url, string Space), string> _modifiedSpacePasswords =
            new Dictionary<(string Url, string Space), string>();

        public ProgramConfiguration Current { get; }

        public ConfigVm(ProgramConfiguration current, IDesktopCredentialVault credentialVault)
        {
            Current = current;
            _credentialVault = credentialVault;
        }

        /// <summary>
        /// Returns null when the password for this URL and space has not been edited.
        /// </summary>
        public string GetModifiedSpacePassword(string url, string space)
        {
            return _modifiedSpacePasswords.TryGetValue((url, space), out var password) ? password : null;
        }

        public void SaveModifiedSpacePassword(string url, string space, string password)
        {
            _modifiedSpacePasswords[(url, space)] = password;
        }

        /// <summary>
        /// Writes the configuration file, then the edited space passwords to the vault.
        /// Returns false when the configuration file could not be written; a failing vault write throws.
        /// </summary>
        public Task<bool> SaveAsync()
        {
            return Task.Run(() =>
            {
                PathService.EnsureFoldersCreated();
                if (!Current.Save(PathService.ConfigPath))
                {
                    return false;
                }

                foreach (var modified in _modifiedSpacePasswords)
                {
                    _credentialVault.SaveSpacePassword(modified.Key.Url, modified.Key.Space, modified.Value);
                }

                _modifiedSpacePasswords.Clear();
                return true;
            });
        }
    }
}
