using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Renmerix.CSContracts.Util;

namespace Renmerix.Controls
{
    /// <summary>
    /// File text box with a browse button and F4 to browse, resolving relative paths against the
    /// project file's folder, like FolderTextBox does for folders.
    /// </summary>
    internal class FileTextBox : TextBox
    {
        public const string DefaultDialogTitle = "Select a file";
        public string DialogTitle { get; set; } = DefaultDialogTitle;

        /// <summary>
        /// When false the dialog also accepts the name of a file that does not exist yet.
        /// </summary>
        public bool CheckFileExists { get; set; } = true;

        public string ProjectFilePath { get; set; } = string.Empty;

        public FileTextBox()
        {
            Template = (ControlTemplate)FindResource("RenmerixFileTextBox");
        }

        public override void OnApplyTemplate()
        {
            var buttonBorder1 = (Border)GetTemplateChild("PART_ButtonBorder1");
            if (buttonBorder1 != null)
            {
                buttonBorder1.MouseLeftButtonUp += (sender, e) => ShowFileDialog();
                buttonBorder1.ToolTip = "Click to select a file";
            }

            var buttonBorder2 = (Border)GetTemplateChild("PART_ButtonBorder2");
            if (buttonBorder2 != null)
            {
                // The second template button is not used for files.
                WpfUtil.SetVisibility(false, buttonBorder2);
            }

            base.OnApplyTemplate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F4)
            {
                ShowFileDialog();
            }

            base.OnKeyDown(e);
        }

        public string FileName
        {
            get => Text.Trim();
            set => Text = value;
        }

        public void ShowFileDialog()
        {
            try
            {
                string path = FileName;

                // A relative path is shown in the dialog relative to the project file's folder.
                if (!string.IsNullOrEmpty(ProjectFilePath) &&
                    !string.IsNullOrEmpty(path) &&
                    path.IndexOfAny(Path.GetInvalidPathChars()) < 0 &&
                    !Path.IsPathRooted(path) &&
                    !FileSystemUtil.PathIsUNC(ProjectFilePath))
                {
                    path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ProjectFilePath), path));
                }

                var dialog = new OpenFileDialog
                {
                    Title = DialogTitle,
                    CheckFileExists = CheckFileExists,
                    Filter = "All files (*.*)|*.*"
                };
                if (!string.IsNullOrEmpty(path))
                {
                    string folder = Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    {
                        dialog.InitialDirectory = folder;
                    }
                    dialog.FileName = Path.GetFileName(path);
                }

                // Cancelling leaves the text as it is.
                if (dialog.ShowDialog(System.Windows.Window.GetWindow(this)) == true)
                {
                    FileName = dialog.FileName;
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ErrorMessageBox("An error has occurred:\r\n" + ex.Message, this);
            }
        }
    }
}
