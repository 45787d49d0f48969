/*
 * Text box for a folder path with a browse button, and the F4 key, that open a folder dialog. The
 * dialog starts from the current text, resolved against the project file's directory when that
 * text is relative. A chosen folder replaces the text and raises FolderPathChanged. Return also
 * raises that event but leaves the text as it is. Validate checks that a required path is present
 * and has no invalid path characters, and reports any failure in a message box.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Renmerix.CSContracts.Util;

namespace Renmerix.Controls
{
    internal class FolderTextBox : TextBox
    {
        public const string DefaultDialogPrompt = "Select a folder:";
        public string DialogPrompt { get; set; } = DefaultDialogPrompt;

        /// <summary>
        /// When empty, a relative path is passed to the dialog unchanged.
        /// </summary>
        public string ProjectFilePath { get; set; } = string.Empty;

        public FolderTextBox()
        {
            this.Template = (ControlTemplate)this.FindResource("RenmerixFileTextBox");
        }

        public override void OnApplyTemplate()
        {
            var buttonBorder1 = (Border)this.GetTemplateChild("PART_ButtonBorder1");
            if (buttonBorder1 != null)
            {
                buttonBorder1.MouseLeftButtonUp += (sender, e) => this.ShowFolderBrowserDialog();
                buttonBorder1.ToolTip = "Click to select a folder";
            }

            var buttonBorder2 = (Border)this.GetTemplateChild("PART_ButtonBorder2");
            if (buttonBorder2 != null)
            {
                // The second template button is not used by this control, so it is hidden whenever
                // the template is applied.
                WpfUtil.SetVisibility(false, buttonBorder2);
            }

            base.OnApplyTemplate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F4)
            {
                this.ShowFolderBrowserDialog();
            }
            else if (e.Key == Key.Return)
            {
                // Return only announces the current text; the text is neither checked nor altered
                // here.
                this.OnFolderPathChanged(EventArgs.Empty);
            }

            base.OnKeyDown(e);
        }

        public void ShowFolderBrowserDialog()
        {
            try
            {
                string path = this.FolderPath;

                // Only a relative local path without invalid characters, paired with a non-UNC
                // project path, is rebased; any other text goes to the dialog as typed.
                if (string.IsNullOrEmpty(this.ProjectFilePath) == false &&
                    IsFolderPathValid(path) &&
                    Path.IsPathRooted(path) == false &&
                    FileSystemUtil.PathIsUNC(path) == false &&
                    FileSystemUtil.PathIsUNC(this.ProjectFilePath) == false &&
                    path.StartsWith("//") == false)
                {
                    // Example: project C:\proj\app.proj with text ..\lib combines to
                    // C:\proj\..\lib. The Uri normalises the dot segment, and AbsolutePath gives
                    // C:/lib with spaces escaped as %20. Unescaping and swapping the slashes then
                    // yields C:\lib.
                    var uri = new Uri(Path.Combine(Path.GetDirectoryName(this.ProjectFilePath), path));
                    path = Uri.UnescapeDataString(uri.AbsolutePath);
                    path = path.Replace("/", "\\");
                }

                string? selectedPath = FileDialogHelper.ShowFolderBrowserDialog(this.DialogPrompt, true, path);

                // A null result means the dialog was cancelled, so the text stays and no event is
                // raised.
                if (selectedPath != null)
                {
                    this.FolderPath = selectedPath;
                    this.OnFolderPathChanged(EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from building the Uri, is shown in an error box
                // instead of propagating.
                MessageBoxHelper.ErrorMessageBox("An error has occurred:\r\n" + ex.Message, this);
            }
        }

        public void HideEntryHelperButton()
        {
            this.ApplyTemplate();

            var buttonBorder1 = (Border)this.GetTemplateChild("PART_ButtonBorder1");
            if (buttonBorder1 != null)
            {
                WpfUtil.SetVisibility(false, buttonBorder1);
            }
            var buttonBorder2 = (Border)this.GetTemplateChild("PART_ButtonBorder2");
            if (buttonBorder2 != null)
            {
                WpfUtil.SetVisibility(false, buttonBorder2);
            }
        }

        public event EventHandler FolderPathChanged;
        protected virtual void OnFolderPathChanged(EventArgs e)
        {
            FolderPathChanged?.Invoke(this, e);
        }

        public string FolderPath
        {
            // Trimming keeps surrounding spaces out of the dialog and out of validation, while the
            // setter stores the value exactly as given.
            get
            {
                return this.Text.Trim(); // Path.GetFullPath() removes the trailing slash
            }
            set
            {
                this.Text = value;
            }
        }

        private bool IsFolderPathValid(string path)
        {
            // An empty string contains no invalid characters, so it counts as valid here.
            return path.IndexOfAny(Path.GetInvalidPathChars()) < 0;
        }

        public bool Validate(bool isRequired = true, Action? beforeMessageCallback = null)
        {
            // beforeMessageCallback runs before focus moves and the message appears, once for each
            // failure; an empty path passes when isRequired is false.
            if (isRequired && string.IsNullOrEmpty(this.FolderPath))
            {
                if (beforeMessageCallback != null)
                { beforeMessageCallback(); }

                this.Focus();
                MessageBoxHelper.ErrorMessageBox("Please select a folder.", this);
                return false;
            }

            if (IsFolderPathValid(this.FolderPath) == false)
            {
                if (beforeMessageCallback != null)
                { beforeMessageCallback(); }

                this.Focus();
                MessageBoxHelper.ErrorMessageBox("Please enter a valid folder path.", this);
                return false;
            }

            return true;
        }
    }
}
