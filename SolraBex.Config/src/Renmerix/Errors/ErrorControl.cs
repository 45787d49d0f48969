/*
 * Specializes the runtime event card for errors. The base constructor builds the shared layout and
 * then calls InitializeOverride, which adds rows under the message. Outside the sidebar those rows
 * hold inner exception messages and any type-specific content. In the sidebar they are replaced by
 * at most one Details button. Details raises ShowErrorsDialogRequest with the error and project.
 * Errors that carry an exception also get a context menu that copies a diagnostic report to the
 * clipboard.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.Actions;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.InputState;
using Renmerix.CSContracts.Locations;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Renmerix.Errors
{
    internal class ErrorControl : RuntimeEventControl
    {
        /// <summary>
        /// When null, license errors get no custom content. GetCustomContent builds this type with
        /// Activator.CreateInstance and casts the result to UserControl, so the type needs a
        /// constructor that accepts the LicenseError.
        /// </summary>
        public static Type  LicenseErrorContentControlType { get; set; }

        /// <summary>
        /// All layout work happens inside the base constructor, so this empty body runs only after
        /// InitializeOverride has already executed.
        /// </summary>
        public ErrorControl(Error error,
            RuntimeEventControlMode mode,
            Project proj,
            string tempPath)
            : base(error,
                mode,
                proj,
                tempPath)
        { }

        #region Properties

        /// <summary>
        /// Null when the event given to the constructor is not an Error, and then
        /// InitializeOverride adds nothing to the base layout.
        /// </summary>
        public Error Error
        {
            get
            {
                return RuntimeEvent as Error;
            }
        }
        protected override ImageSource Image
        {
            get
            {
                return ResourceHelper.GetImageSource("OverlayInvalid");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs after the message, location and project rows exist and before the copy button is
        /// placed, so every row added here falls inside the copy button's row span. Each addition
        /// appends a grid row and puts its control in column 1 of that new row.
        /// </summary>
        protected override void InitializeOverride(Grid gridContent)
        {
            if (Error == null)
            {
                return;
            }

            #region Inner exceptions

            // Add exceptions

            if (Mode != RuntimeEventControlMode.Sidebar && Error.InnerException != null)
            {
                // Inner exceptions

                Exception iex = Error.InnerException;
                // Walks the whole chain with one row per exception, so an error wrapping three
                // nested exceptions gets three message rows.
                while (iex != null)
                {
                    WpfUtil.AddGridRow(gridContent);

                    WpfUtil.AddToGrid(
                        ControlFactories.CreateTextBlock(iex.Message,
                            new Thickness(5, 7, 5, 5),
                            HorizontalAlignment.Stretch,
                            VerticalAlignment.Top,
                            true,
                            true,
                            false),
                        gridContent,
                        1,
                        gridContent.RowDefinitions.Count - 1);

                    iex = iex.InnerException;
                }
            }

            #endregion

            #region Error custom content

            // Create child control based on error type

            if (HasCustomContent(Error))
            {
                if (Mode != RuntimeEventControlMode.Sidebar)
                {
                    WpfUtil.AddGridRow(gridContent);

                    // Not null here because HasCustomContent and GetCustomContent test the same
                    // cases; if they drift apart, setting Margin on a null result throws.
                    UserControl content = GetCustomContent(Error);
                    content.Margin = new Thickness(5);

                    WpfUtil.AddToGrid(content, gridContent, 1, gridContent.RowDefinitions.Count - 1);
                }
                else
                {
                    // Show details button

                    AddDetailsButton(gridContent);
                }
            }
            
            // An error with an inner exception gets a Details button here unless the custom content
            // check above already added one.
            if (Mode == RuntimeEventControlMode.Sidebar && Error.InnerException != null && !HasCustomContent(Error))
            {
                // Show details button

                AddDetailsButton(gridContent);
            }

            #endregion

            #region Exception

            // Tests Error.Exception, not Error.InnerException, so only errors with an exception
            // get the copy menu.
            if (Error.Exception != null)
            {
                AddCopyDiagnosticsInformationMenu(Error, this);
            }

            #endregion
        }

        /// <summary>
        /// Clicking this button raises ShowErrorsDialogRequest through btnDetails_Click.
        /// </summary>
        private void AddDetailsButton(Grid gridError)
        {
            WpfUtil.AddGridRow(gridError);

            WpfUtil.AddToGrid(
                ControlFactories.CreateButton("Details...",
                    75,
                    24,
                    new Thickness(5),
                    verticalAlignment: VerticalAlignment.Center,
                    click: btnDetails_Click),
                gridError,
                1,
                gridError.RowDefinitions.Count - 1);
        }

        #endregion

        #region Event handling

        public event ObjectEventHandler<Tuple<Error, Project>> ShowErrorsDialogRequest;

        protected virtual void OnShowErrorsDialogRequest(ObjectEventArgs<Tuple<Error, Project>> e)
        {
            if (ShowErrorsDialogRequest != null)
            {
                ShowErrorsDialogRequest(this, e);
            }
        }
        protected virtual void OnShowErrorsDialogRequest(Error error, Project proj)
        {
            OnShowErrorsDialogRequest(new ObjectEventArgs<Tuple<Error, Project>>(new Tuple<Error, Project>(error, proj)));
        }

        #endregion

        #region Event handlers

        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            OnShowErrorsDialogRequest(Error, _proj);
        }

        private void mnuCopyDiagnosticsInformation_Click(object sender, RoutedEventArgs e)
        {
            CopyDiagnosticsInformation(Error, this);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// A license error counts only when LicenseErrorContentControlType is set; any CallError
        /// always counts.
        /// </summary>
        private bool HasCustomContent(Error error)
        {
            if ((error as LicenseError) != null && LicenseErrorContentControlType != null)
            {
                return true;
            }
            else if ((error as CallError) != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// For call errors, requests from the content control are re-raised through this card's
        /// base events, so they reach whoever subscribed to the card, such as RuntimeEventsControl.
        /// </summary>
        private UserControl GetCustomContent(Error error)
        {
            if ((error as LicenseError) is var licenseError && licenseError != null
                && LicenseErrorContentControlType != null)
            {
                return (UserControl)Activator.CreateInstance(LicenseErrorContentControlType, licenseError);
            }
            else if ((error as CallError) is var callError && callError != null)
            {
                CallErrorContentControl control = new CallErrorContentControl(callError, _proj, _tempPath);

                control.OpenProjectInNewInstanceRequest += (s, e) =>
                {
                    OnOpenProjectInNewInstanceRequest(e);
                };
                control.OpenModuleRequest += (s, e) =>
                {
                    OnOpenModuleRequest(e);
                };

                return control;
            }

            return null;
        }

        /// <summary>
        /// Replaces the control's whole context menu with a single item whose handler captures this
        /// error and control.
        /// </summary>
        public static void AddCopyDiagnosticsInformationMenu(Error error, UserControl control)
        {
            ContextMenu mnu = new ContextMenu();
            mnu.Items.Add(
                ControlFactories.CreateMenuItem("Copy diagnostics information to Clipboard",
                    (s, e) =>
                    {
                        CopyDiagnosticsInformation(error, control);
                    }));
            control.ContextMenu = mnu;
        }

        /// <summary>
        /// The report is an optional "Source:" line, then "Exception:" with the type name, the
        /// message, "Call stack:" and the stack trace. The same four parts follow for each inner
        /// exception of Error.Exception, innermost last.
        /// </summary>
        public static void CopyDiagnosticsInformation(Error error, DependencyObject owner)
        {
            if (error.Exception == null)
            {
                return;
            }

            try
            {
                StringBuilder sb = new StringBuilder();

                if (error.Location != null)
                {
                    sb.AppendLine("Source: " + error.Location.Description);
                }
                sb.AppendLine("Exception: " + error.Exception.GetType().Name);
                sb.AppendLine(error.Exception.Message);
                sb.AppendLine("Call stack:");
                // StackTrace is null for an exception that was never thrown; StringBuilder.Append
                // ignores a null string, so the block still ends with a line break.
                sb.Append(error.Exception.StackTrace);
                sb.AppendLine();

                Exception iex = error.Exception.InnerException;
                while (iex != null)
                {
                    sb.AppendLine("Inner exception: " + iex.GetType().Name);
                    sb.AppendLine(iex.Message);
                    sb.AppendLine("Call stack:");
                    sb.Append(iex.StackTrace);
                    sb.AppendLine();

                    iex = iex.InnerException;
                }

                // Any failure while building or copying the report is shown in a message box
                // instead of propagating out of the click.
                ClipboardHelper.Copy(sb.ToString(), owner);
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ErrorMessageBox("Can't copy diagnostics information:\r\n" + ex.Message, owner);
            }
        }

        #endregion
    }
}
