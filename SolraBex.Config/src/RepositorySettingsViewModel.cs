/*
 * Backs a repository settings panel by reading and writing the current settings in the settings
 * store, switching between a file repository and a server link. Each setter returns early when the
 * value is unchanged; otherwise it writes the setting and raises PropertyChanged. The server space
 * password is read lazily and set up again whenever the URL, space or password changes. The
 * test-connection command checks the inputs, resolves a space id, opens a connection and reports
 * the authenticated user or the error through the dialog service.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using Renmerix.CSContracts.Encryption;
using Renmerix.CSContracts.Util;
using Renmerix.Server.Sdk.Model;
using SolraBex.Common.Services;


/// <summary>
/// Viewmodel for the repository settings panel.
/// </summary>
public sealed partial class RepositorySettingsViewModel
    : INotifyPropertyChanged
{
    private readonly AppSettingsStore _configProvider;
    private readonly IDesktopCredentialVault _credentialVault;
    private readonly IServerLinkService _serverLinkService;
    private readonly DialogService _dialogService;

    private readonly ICommand _browseForRepositoryCommand;
    /// <summary>
    /// Lazy, so the stored password is fetched only on first read; SetupServerSpacePassword is
    /// called again each time the URL, space or password changes.
    /// </summary>
    private Lazy<string> _serverSpacePassword;
    private bool _isTestingConnection;
    private readonly ICommand _testConnectionCommand;

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositorySettingsViewModel"/> class.
    /// </summary>
    public RepositorySettingsViewModel(
        AppSettingsStore configProvider,
        IDesktopCredentialVault credentialVault,
        IServerLinkService serverLinkService,
        DialogService dialogService)
    {
        _configProvider = configProvider;
        _credentialVault = credentialVault;
        _serverLinkService = serverLinkService;
        _dialogService = dialogService;

        // Browsing can always run, so its can-execute check returns true.
        _browseForRepositoryCommand = new RelayCommand(
            _ => true,
            BrowseForRepository);

        // CanTestConnection decides whether the test button is enabled; TestConnection asks WPF to
        // check it again when a test starts and when it ends.
        _testConnectionCommand = new RelayCommand(
            CanTestConnection,
            TestConnection);

        // Called last, once the store is set, because the password depends on the current URL and
        // space.
        SetupServerSpacePassword();
    }

    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Gets the command for the button that lets the user browse for the repository folder.
    /// </summary>
    public ICommand BrowseForRepositoryCommand => _browseForRepositoryCommand;

    public bool IsFileRepository
    {
        // Both repository kinds rest on the single UseServerLink flag, and a file repository is
        // simply its negation.
        get => !_configProvider.Current.UseServerLink;
        set
        {
            if (Equals(value, !_configProvider.Current.UseServerLink))
            {
                // No change.
                return;
            }

            // Because one flag backs both properties, both change notifications are raised.
            _configProvider.Current.UseServerLink = !value;

            RaisePropertyChanged(nameof(IsServerRepository));
            RaisePropertyChanged(nameof(IsFileRepository));
        }
    }

    public bool IsServerRepository
    {
        get => _configProvider.Current.UseServerLink;
        set
        {
            if (Equals(value, _configProvider.Current.UseServerLink))
            {
                // No change.
                return;
            }

            _configProvider.Current.UseServerLink = value;

            RaisePropertyChanged(nameof(IsFileRepository));
            RaisePropertyChanged(nameof(IsServerRepository));
        }
    }

    public string FileRepositoryPath
    {
        // Returns the path resolved by PathService from the settings, and the setter compares
        // against that same resolved value before writing the stored path.
        get => PathService.GetActualRepositoryPath(_configProvider.Current);
        set
        {
            if (Equals(value, PathService.GetActualRepositoryPath(_configProvider.Current)))
            {
                // No change.
                return;
            }

            _configProvider.Current.FileRepositoryPath = value;

            RaisePropertyChanged(nameof(FileRepositoryPath));
        }
    }

    public string ServerUrl
    {
        get => _configProvider.Current.ServerUrl;
        set
        {
            if (Equals(_configProvider.Current.ServerUrl, value))
            {
                // No change.
                return;
            }

            _configProvider.Current.ServerUrl = value;

            // Passwords are stored per URL and space, as SetServerSpacePassword below shows, so a
            // new URL reloads the password and notifies listeners.
            RaisePropertyChanged(nameof(ServerUrl));

            // Reset the password.
            SetupServerSpacePassword();

            // Make the ServerSpacePassword property fire a property-changed event.
            RaisePropertyChanged(nameof(ServerSpacePassword));
        }
    }

    public string ServerSpace
    {
        get => _configProvider.Current.ServerSpace;
        set
        {
            if (Equals(_configProvider.Current.ServerSpace, value))
            {
                // No change.
                return;
            }

            _configProvider.Current.ServerSpace = value;

            // A new space likewise reloads the password for the new URL and space pair.
            RaisePropertyChanged(nameof(ServerSpace));

            // Reset the password.
            SetupServerSpacePassword();

            // Make the ServerSpacePassword property fire a property-changed event.
            RaisePropertyChanged(nameof(ServerSpacePassword));
        }
    }

    public string ServerSpacePassword
    {
        get => _serverSpacePassword.Value;
        set
        {
            // Comparing with the cached value avoids writing a password that has not changed.
            if (Equals(_serverSpacePassword.Value, value))
            {
                // No change.
                return;
            }

            // Stored against the current URL and space; the cache is then set up again so the
            // getter reads what the store now holds.
            _configProvider.SetServerSpacePassword(ServerUrl, ServerSpace, value);

            // Reload the property.
            SetupServerSpacePassword();

            RaisePropertyChanged(nameof(ServerSpacePassword));
        }
    }

    /// <summary>
    /// Gets the command for the TestConnection button.
    /// </summary>
    public ICommand TestConnectionCommand => _testConnectionCommand;

    public bool IsTestingConnection
    {
        get => _isTestingConnection;
        set
        {
            if (Equals(value, _isTestingConnection))
            {
                // No change.
                return;
            }

            _isTestingConnection = value;
            RaisePropertyChanged(nameof(IsTestingConnection));
        }
    }

    /// <summary>
    /// Command handler, so it is async void; the finally block clears the busy flag on every path,
    /// including the early validation errors.
    /// </summary>
    private async void TestConnection(object? parameter)
    {
        // Sets the busy flag and asks WPF to check CanExecute again, so the button's enabled state
        // can follow the test.
        IsTestingConnection = true;
        CommandManager.InvalidateRequerySuggested();

        try
        {
            // The URL is checked before the space, so if both are blank only the URL error is
            // shown.
            if (string.IsNullOrWhiteSpace(ServerUrl))
            {
                await _dialogService.ShowErrorAsync("Please enter a server URL.");
            }
            else if (string.IsNullOrWhiteSpace(ServerSpace))
            {
                await _dialogService.ShowErrorAsync("Please enter a repository name.");
            }
            else
            {
                CancellationTokenSource cts = new();

                try
                {
                    // Turns the URL, space and password into a space id; IsNone is reported
                    // without trying to connect.
                    var spaceId = _serverLinkService.GetSpaceId(ServerUrl, ServerSpace, ServerSpacePassword);

                    if (spaceId.IsNone)
                    {
                        await _dialogService.ShowErrorAsync("Invalid server details provided.");
                    }
                    else
                    {
                        var connection = await _serverLinkService.ConnectionProvider.GetOrOpenConnectionAsync(spaceId, cts.Token);

                        // A null connection is shown as a failure and is not thrown.
                        if (connection is null)
                        {
                            await _dialogService.ShowErrorAsync("Failed to connect to server.");
                        }
                        else
                        {
                            var authUser = await connection.ApiClient.GetCurrentAuthenticatedUserAsync(connection.ApiSession, cts.Token);

                            // Picks the name to show: legacy users show the space name, real users
                            // their user name, and anonymous users or any other type show
                            // "anonymous user".
                            string username = authUser switch {
                                AnonumousAuthenticatedUser => "anonymous user",
                                LegacyAuthenticatedUser u => u.SpaceName,
                                RealAuthenticatedUser u => u.UserName,
                                _ => "anonymous user"
                            };

                            await _dialogService.ShowInfoAsync($"Test connection succeeded - connected as {username}.");
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    // Cancellation is ignored; any other failure is flattened by HelperUtil, and
                    // the message of the result is shown in the error dialog.
                    var exception = HelperUtil.FlattenException(ex, null);
                    await _dialogService.ShowErrorAsync($"Failed to connect to server because: {exception.Message}");
                }
            }
        }
        finally
        {
            IsTestingConnection = false;
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
