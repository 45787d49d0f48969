/*
 * Backs the repository settings: a local file repository or a server link, the file path, server
 * URL, space and space password. It also provides commands to browse for a file and to test the
 * server connection. IsFileRepository and IsServerRepository are two views of one UseServerLink
 * flag on the current config. The space password is read lazily, and a password changed this
 * session through ConfigVm takes precedence over the vault's. The cached lookup is replaced
 * whenever URL, space or password change, and password edits go to ConfigVm rather than to the
 * vault.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using SolraBex.Common.Services;
using SolraBex.Config.Annotations;
using SolraBex.Config.View.Services;
using Renmerix;
using Renmerix.CSContracts.Encryption;
using Renmerix.DataDrivers.RenmerixServer;
using Renmerix.CSContracts.Util;

namespace SolraBex.Config.Viewmodel
{
    public class RepositoryManagerVm : INotifyPropertyChanged
    {
        private readonly ConfigVm _config;
        private readonly IDesktopCredentialVault _credentialVault;
        private readonly IServerLinkService _serverLinkService;
        private readonly IUiNotificationService _uiNotificationService;
        /// <summary>
        /// Starts null and is rebuilt by ResetCachedPassword, which must run before
        /// ServerSpacePassword is read.
        /// </summary>
        private Lazy<string> _effectiveSpacePassword;

        public ICommand BrowseForRepositoryCommand { get; }

        public bool IsFileRepository
        {
            get { return !_config.Current.UseServerLink; }
            set
            {
                // Compares with the inverse flag, since this property is !UseServerLink; each
                // setter notifies its counterpart too.
                if (Equals(value, !_config.Current.UseServerLink)) return;
                _config.Current.UseServerLink = !value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(IsServerRepository));
            }
        }

        public bool IsServerRepository
        {
            get { return _config.Current.UseServerLink; }
            set
            {
                if (Equals(value, _config.Current.UseServerLink)) return;
                _config.Current.UseServerLink = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(IsFileRepository));
            }
        }

        public string FileRepositoryPath
        {
            // The getter returns the path resolved by PathService, which may differ from the raw
            // FileRepositoryPath in config. The setter compares against that resolved path, so
            // assigning a value equal to it stores nothing.
            get { return PathService.GetActualRepositoryPath(_config.Current); }
            set
            {
                if (Equals(value, PathService.GetActualRepositoryPath(_config.Current))) return;
                _config.Current.FileRepositoryPath = value;
                OnPropertyChanged();
            }
        }

        public string ServerUrl
        {
            get { return _config.Current.ServerUrl; }
            set
            {
                if (Equals(_config.Current.ServerUrl, value)) return;
                _config.Current.ServerUrl = value;

                OnPropertyChanged();
                // The password is looked up by URL and space, so the cached value is discarded and
                // the view told to read it again.
                ResetCachedPassword();
                OnPropertyChanged(nameof(ServerSpacePassword));
            }
        }

        public string ServerSpace
        {
            get { return _config.Current.ServerSpace; }
            set
            {
                if (Equals(_config.Current.ServerSpace, value)) return;
                _config.Current.ServerSpace = value;

                OnPropertyChanged();
                ResetCachedPassword();
                OnPropertyChanged(nameof(ServerSpacePassword));
            }
        }

        public string ServerSpacePassword
        {
            get { return _effectiveSpacePassword.Value; }
            set
            {
                // Compared with the effective value, so entering the password already in effect
                // records nothing.
                if (Equals(_effectiveSpacePassword.Value, value)) return;

                // Recorded as a modified password for the current URL and space in ConfigVm; the
                // vault is not written here.
                _config.SaveModifiedSpacePassword(ServerUrl, ServerSpace, value);
                ResetCachedPassword();
                OnPropertyChanged();
            }
        }

        public ICommand TestConnectionCommand { get; }

        public RepositoryManagerVm(
            ConfigVm config,
            IDesktopCredentialVault credentialVault,
            IServerLinkService serverLinkService,
            IUiNotificationService uiNotificationService)
        {
            _config = config;
            _credentialVault = credentialVault;
            _serverLinkService = serverLinkService;
            _uiNotificationService = uiNotificationService;
            BrowseForRepositoryCommand = new RelayCommand(_ => true, BrowseForRepository);
            // The test command is refused while a connection test is in progress.
            TestConnectionCommand = new RelayCommand(_ => !_isTestingConnection, TestServerConnection);
            // Creates the first Lazy; without it the field stays null and reading
            // ServerSpacePassword would throw NullReferenceException.
            ResetCachedPassword();
        }

        private bool _isTestingConnection;

        public bool IsTestingConnection
        {
            get { return _isTestingConnection; }
            set
            {
                if (Equals(value, _isTestingConnection)) return;
                _isTestingConnection = value;
                OnPropertyChanged();
            }
        }

        private async void TestServerConnection(object obj)
        {
            IsTestingConnection = true;
            // Makes WPF re-query CanExecute at once so the test button reflects the busy flag; the
            // same call in finally enables it again.
            CommandManager.InvalidateRequerySuggested();
            try
            {
                // A blank URL or space ends the test early with an error, and the finally block
                // still clears the busy flag.
                if (string.IsNullOrWhiteSpace(ServerUrl))
                {
                    await _uiNotificationService.ShowError("Server URL is not specified.");
                    return;
                }

                if (string.IsNullOrWhiteSpace(ServerSpace))
                {
                    await _uiNotificationService.ShowError("Server space is not specified.");
                    return;
                }

                // This source is never cancelled or given a timeout; the silent catch for
                // OperationCanceledException applies only to its own cancellation, so one raised
                // elsewhere, e.g. an HTTP timeout, is reported as a failure.
                var cts = new CancellationTokenSource();
                try
                {
                    // The password passed here comes through the lazy lookup, so a value changed
                    // this session is tested before it reaches the vault.
                    var spaceId = _serverLinkService.GetSpaceId(ServerUrl, ServerSpace, ServerSpacePassword);
                    // An IsNone space id is reported as a missing URL and space rather than as an
                    // exception.
                    if (spaceId.IsNone)
                    {
                        await _uiNotificationService.ShowError("Please specify server URL and space.");
                        return;
                    }

                    var connection = await _serverLinkService.ConnectionProvider.GetOrOpenConnectionAsync(spaceId, cts.Token);
                    // A null connection is reported as its own error, separate from exceptions
                    // thrown while connecting.
                    if (connection == null)
                    {
                        await _uiNotificationService.ShowError("Could not create connection.");
                        return;
                    }

                    var who = "Unknown";
                    var userResult = await connection.ApiClient.GetCurrentAuthenticatedUserAsync(connection.ApiSession, cts.Token);
                    // Maps the three known user kinds to a display name; any other result,
                    // including null, leaves who as "Unknown".
                    switch (userResult)
                    {
                        case Renmerix.Server.Sdk.Model.AnonumousAuthenticatedUser _:
                            who = "Anonymous";
                            break;
                        case Renmerix.Server.Sdk.Model.LegacyAuthenticatedUser legacy:
                            who = legacy.SpaceName;
                            break;
                        case Renmerix.Server.Sdk.Model.RealAuthenticatedUser real:
                            who = real.UserName;
                            break;
                    }

                    await _uiNotificationService.ShowNotification("Test connection succeeded, authenticated as '" + who + "'.");
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                }
                catch (Exception e1)
                {
                    e1 = e1.FlattenException();
                    await _uiNotificationService.ShowError("Test connection failed:\r\n" + e1.Message);
                }
            }
            finally
            {
                // Cleared in finally so early returns and failures also release the command, and
                // the requery enables the button again.
                IsTestingConnection = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void BrowseForRepository(object obj)
        {
            var result = FileDialogHelper.ShowOpenFileDialog(
                "Select repository file",
                ".sqlite",
                "SQLite files (*.sqlite)|*.sqlite|All files (*.*)|*.*",
                null,
                true,
                Application.Current.MainWindow);
            // A cancelled or empty dialog result leaves the path as it is. Otherwise the property
            // setter applies its equality check and change notification.
            if (string.IsNullOrEmpty(result)) return;

            FileRepositoryPath = result;
        }

        private void ResetCachedPassword()
        {
            // The lambda reads ServerUrl and ServerSpace when Value is first evaluated, not when
            // the Lazy is created. The ConfigVm value wins when it is non-null, and only otherwise
            // is the vault consulted.
            _effectiveSpacePassword = new Lazy<string>(() =>
                _config.GetModifiedSpacePassword(ServerUrl, ServerSpace) ??
                _credentialVault.LoadSpacePassword(ServerUrl, ServerSpace));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
