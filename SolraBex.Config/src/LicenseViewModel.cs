/*
 * Backs the license section of the configuration screen. It reads and writes the license key path
 * through the shared configuration object, asks the licensing service to rebuild its environment
 * information whenever the path really changes, and reads the signature from that service on every
 * request. Two commands let the view browse for a license file and copy the signature, and their
 * enable checks are delegates shared across all instances.
 */
using System.ComponentModel;
using System.Windows.Input;
using SolraBex.Common.Services;
using SolraBex.Config.View.Services;
using SolraBex.Config.Viewmodel;

public sealed partial class LicenseViewModel : global::System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>Used to leverage the configuration for saving the options.</summary>
    private readonly ConfigVm settingsStore;

    /// <summary>Used to report a failure to copy the signature.</summary>
    private readonly IUiNotificationService dialogService;

    /// <summary>Needed to obtain the information about the license key's path.</summary>
    private readonly ILicensingService licensingService;
    private readonly System.Windows.Input.ICommand browseForLicenseCommand;
    private readonly System.Windows.Input.ICommand copySignatureCommand;

    public LicenseViewModel(ConfigVm settingsStore, IUiNotificationService dialogService, ILicensingService licensingService)
    {
        this.settingsStore = settingsStore;
        this.dialogService = dialogService;
        this.licensingService = licensingService;
        // The CanExecute predicates are created on first construction, stored in static fields and
        // reused by every later instance, while the execute delegates are bound to this particular
        // view model.
        browseForLicenseCommand = new RelayCommand(DelegateCache.browseValidator ?? (DelegateCache.browseValidator = new System.Func<object, bool>(DelegateCache.Instance.CanBrowseForLicense)), new System.Action<object>(BrowseForLicense));
        copySignatureCommand = new RelayCommand(DelegateCache.copyValidator ?? (DelegateCache.copyValidator = new System.Func<object, bool>(DelegateCache.Instance.CanCopySignature)), new System.Action<object>(CopySignature));
    }

    /// <summary>Executed when the user wishes to browse to a new license location.</summary>
    public System.Windows.Input.ICommand BrowseForLicenseCommand
    {
        get
        {
            return browseForLicenseCommand;
        }
    }

    /// <summary>Used to copy the signature information.</summary>
    public System.Windows.Input.ICommand CopySignatureCommand
    {
        get
        {
            return copySignatureCommand;
        }
    }

    public string LicenseKeyPath
    {
        get
        {
            return PathService.GetActualLicensePath(settingsStore.Current);
        }
        set
        {
            // The incoming value is compared with the resolved path, not the raw stored setting,
            // and object.Equals is null-safe, so assigning the path that is already shown returns
            // early with no side effects.
            if (object.Equals(global::SolraBex.Common.Services.PathService.GetActualLicensePath(settingsStore.Current), value))
            {
                return;
            }
            // The raw value is written before CreateEnvironmentInfo runs, so the licensing service
            // is rebuilt only after the configuration already holds the new path; two change
            // notifications follow so that bindings read fresh values.
            settingsStore.Current.LicenseKeyPath = value;
            licensingService.CreateEnvironmentInfo();
            OnPropertyChanged(ResourceLookup.GetText(-1159775292));
            OnPropertyChanged(ResourceLookup.GetText(-1159775277));
        }
    }

    public string SignatureInfo
    {
        get
        {
            // Nothing is cached here: each read asks the licensing service again, so a change
            // notification leads to a new call to GetSignature.
            return licensingService.GetSignature();
        }
    }

    public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    [global::System.Serializable]
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// These static fields start as null and are filled by the first LicenseViewModel
        /// constructor; later instances find them set and reuse them.
        /// </summary>
        public static global::System.Func<object, bool> browseValidator;
        public static global::System.Func<object, bool> copyValidator;
        public static readonly LicenseViewModel.DelegateCache Instance = new LicenseViewModel.DelegateCache();

        public DelegateCache()
        {
        }
    }
}
