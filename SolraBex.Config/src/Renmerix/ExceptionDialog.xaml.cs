/*
 * Shows a modal error window with the system error icon, a message and a text dump of an exception
 * and its first inner exception. ShowExceptionDialog builds the window, filling in a localized
 * default title and message when none is given, then shows it modally. window_Loaded copies
 * Message and Exception into the text fields, so both must be set before the window loads. The
 * static IsShown is set true on load and false on close, and is shared by every instance.
 */
using Renmerix.CSContracts.Localization;
using Renmerix.Windows;
using Renmerix.Wpf.Common.Utils;
using System;
using System.Drawing;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Renmerix
{
    internal partial class ExceptionDialog : LocalizableWindow
    {
        public string Message { get; set; } = string.Empty;

        public ExceptionDialog()
        {
            // An InvalidOperationException here is swallowed, so construction completes, possibly
            // without the icon.
            try
            {
                InitializeComponent();

                // Converts the error icon's handle to a WPF bitmap; Int32Rect.Empty takes the
                // whole icon.
                imgIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                    SystemIcons.Error.Handle,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            catch (InvalidOperationException)
            {
            }
        }

        public Exception? Exception { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // OnInitialized runs after the markup's properties are applied, so this resize mode
            // overrides any value set there.
            ResizeMode = ResizeMode.CanResizeWithGrip;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            IsShown = false;
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            this.RemoveWindowMinimizeButton();
            this.RemoveWindowMaximizeButton();

            tbMessage!.Text = Message;

            if (Exception is not null)
            {
                // Only one level of inner exception is written; deeper nested exceptions are not
                // shown.
                txtDetails!.Text = Exception.Message + Environment.NewLine;
                txtDetails.Text += this.Localize("Type: ") + Exception.GetType() + Environment.NewLine;
                txtDetails.Text += this.Localize("StackTrace: ") + Environment.NewLine + Exception.StackTrace;

                if (Exception.InnerException is not null)
                {
                    txtDetails.Text += Environment.NewLine + Environment.NewLine + this.Localize("Inner exception:") + Environment.NewLine;
                    txtDetails.Text += Exception.InnerException.Message + Environment.NewLine;
                    txtDetails.Text += this.Localize("Type: ") + Exception.InnerException.GetType() + Environment.NewLine;
                    txtDetails.Text += this.Localize("StackTrace: ") + Environment.NewLine + Exception.InnerException.StackTrace;
                }
            }

            IsShown = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public static void ShowExceptionDialog(Exception ex, string? title = null, string? message = null)
        {
            try
            {
                // Clears any cursor override so the dialog shows the normal pointer.
                Mouse.OverrideCursor = null;

                // Owner is null, so the dialog is not tied to any parent window.
                var exceptionDialog = new ExceptionDialog()
                {
                    Owner = null,
                    Title = string.IsNullOrEmpty(title) ? Localizer.Localize<ExceptionDialog>("Exception encountered") : title,
                    Message = string.IsNullOrEmpty(message) ? Localizer.Localize<ExceptionDialog>("An exception has occured.") : message,
                    Exception = ex,
                };

                // Blocks until the dialog closes; an InvalidOperationException from building or
                // showing it is swallowed.
                exceptionDialog.ShowDialog();
            }
            catch (InvalidOperationException)
            {
            }
        }

        public static bool IsShown { get; private set; }
    }
}
