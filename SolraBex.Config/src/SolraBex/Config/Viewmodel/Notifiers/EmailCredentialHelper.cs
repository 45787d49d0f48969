/*
 * Exposes the email notification account, domain and password as bindable properties, all backed
 * by one credential record from the desktop vault. The constructor loads that record once, or
 * starts a new empty one when the vault returns null. Each setter changes the cached object, saves
 * the whole record back to the vault, then raises PropertyChanged. Every edit is therefore stored
 * as soon as it is made, with no separate save step.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolraBex.Common.Services;
using SolraBex.Config.Annotations;
using Renmerix.CSContracts.Encryption;

namespace SolraBex.Config.Viewmodel.Notifiers
{
    public class EmailCredentialHelper : INotifyPropertyChanged
    {
        private readonly IDesktopCredentialVault _credentialVault;
        private readonly EmailNotificationCredentials _cachedRecord;

        public EmailCredentialHelper(IDesktopCredentialVault credentialVault)
        {
            _credentialVault = credentialVault;
            // Persist passes the same record id and "solrabex-email" argument, which is how a
            // record saved there is found again here.
            _cachedRecord = _credentialVault.LoadGlobalCredentialRecord<EmailNotificationCredentials>(EmailNotificationCredentials.VaultRecordId, "solrabex-email")
                            ?? new EmailNotificationCredentials();
        }

        public string Account
        {
            get { return _cachedRecord.Account; }
            set
            {
                // Equals also treats two nulls as equal, so rebinding an unchanged value neither
                // rewrites the vault nor raises a notification.
                if (Equals(_cachedRecord.Account, value)) return;
                _cachedRecord.Account = value;
                // The record is saved before listeners are notified, so a handler reacting to the
                // change sees it already stored.
                Persist();
                OnPropertyChanged();
            }
        }

        public string Domain
        {
            get { return _cachedRecord.Domain; }
            set
            {
                if (Equals(_cachedRecord.Domain, value)) return;
                _cachedRecord.Domain = value;
                Persist();
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get { return _cachedRecord.Password; }
            set
            {
                if (Equals(_cachedRecord.Password, value)) return;
                _cachedRecord.Password = value;
                Persist();
                OnPropertyChanged();
            }
        }

        private void Persist()
        {
            _credentialVault.SaveGlobalCredentialRecord(EmailNotificationCredentials.VaultRecordId, _cachedRecord, "solrabex-email");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
