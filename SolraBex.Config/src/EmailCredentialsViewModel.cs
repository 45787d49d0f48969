/*
 * Exposes the account, domain and password of an email credential record from the desktop vault as
 * bindable properties. Each setter writes the value into the record, calls Persist and then raises
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Renmerix.CSContracts.Encryption;
using SolraBex.Common.Services;

/// <summary>
/// Two-way MVVM view model wrapping the existing <see cref="EmailNotificationCredentials"/> data holder
/// loaded from the desktop credential vault.
/// </summary>
public sealed partial class EmailCredentialsViewModel : INotifyPropertyChanged
{
    private readonly IDesktopCredentialVault _vault;
    private readonly EmailNotificationCredentials _credentials;

    /// <summary>
    /// Two-way MVVM view model wrapping the existing <see cref="EmailNotificationCredentials"/> data holder
    /// loaded from the desktop credential vault.
    /// </summary>
    public EmailCredentialsViewModel(IDesktopCredentialVault credentialVault)
    {
        _vault = credentialVault;
        // If the vault returns null, a fresh empty record is used, so _credentials is never null
        // and the getters work before anything is stored.
        _credentials = _vault.LoadGlobalCredentialRecord<EmailNotificationCredentials>(ResourceLookup.rd(-1159775216), ResourceLookup.rd(-1159775006)) ?? new EmailNotificationCredentials();
    }

    public string? Account
    {
        get => _credentials.Account;
        set
        {
            // The static Equals treats two nulls as equal, so setting null over null, or the same
            // text again, neither persists nor notifies.
            if (Equals(_credentials.Account, value))
            {
                return;
            }

            _credentials.Account = value;
            // Every real change is persisted at once, before listeners are told of it.
            Persist();
            OnPropertyChanged(ResourceLookup.rd(-1159774983));
        }
    }

    public string? Domain
    {
        get => _credentials.Domain;
        set
        {
            if (Equals(_credentials.Domain, value))
            {
                return;
            }

            _credentials.Domain = value;
            Persist();
            OnPropertyChanged(ResourceLookup.rd(-1159775025));
        }
    }

    public string? Password
    {
        get => _credentials.Password;
        set
        {
            if (Equals(_credentials.Password, value))
            {
                return;
            }

            _credentials.Password = value;
            Persist();
            OnPropertyChanged(ResourceLookup.rd(-1159775953));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
