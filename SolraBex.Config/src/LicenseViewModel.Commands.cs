using System;
using System.Windows;
using Renmerix.CSContracts.Util;

public sealed partial class LicenseViewModel
{
    /// <summary>Lets the user pick the license key file; a cancelled dialog keeps the current path.</summary>
    private void BrowseForLicense(object obj)
    {
        var result = FileDialogHelper.ShowOpenFileDialog(
            "Select license key file",
            ".txt",
            "Text files (*.txt)|*.txt|All files (*.*)|*.*",
            null,
            true,
            Application.Current.MainWindow);
        if (string.IsNullOrEmpty(result)) return;

        LicenseKeyPath = result;
    }

    /// <summary>Puts the signature on the clipboard; a busy clipboard is reported to the user.</summary>
    private async void CopySignature(object obj)
    {
        try
        {
            Clipboard.SetText(SignatureInfo ?? string.Empty);
        }
        catch (Exception e1)
        {
            await dialogService.ShowError(e1.Message);
        }
    }

    private void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    private sealed partial class DelegateCache
    {
        public bool CanBrowseForLicense(object obj) => true;

        public bool CanCopySignature(object obj) => true;
    }
}
