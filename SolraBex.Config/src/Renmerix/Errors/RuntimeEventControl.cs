/*
 * Renders one runtime event, error or warning, as a bordered card and turns clicks on it into
 * requests raised as events. Initialize builds a three-column grid: the icon in column 0, the
 * message and optional location and project rows in column 1, and a copy button in column 2.
 * Derived classes add their own rows through InitializeOverride before the copy button is placed.
 * Location and project links either raise navigation requests inside the current project or write
 * an input state file and ask the host to open the project in a new instance.
 */
using Renmerix.Controls;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Actions;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.InputState;
using Renmerix.CSContracts.Locations;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Renmerix.Errors
{
    internal abstract class RuntimeEventControl : UserControl
    {
        /// <summary>
        /// Compared against the event by IsInProject to choose between in-project navigation and
        /// opening in a new instance.
        /// </summary>
        protected Project _proj;
        /// <summary>
        /// Folder for input state files written by OpenLocationInProject; Initialize overwrites it
        /// with the caller's value.
        /// </summary>
        protected string _tempPath = string.Empty;

        public RuntimeEventControl(RuntimeEvent runtimeEvent,
            RuntimeEventControlMode mode,
            Project proj,
            string tempPath)
        {
            // The whole layout, including the virtual Image getter and InitializeOverride, runs
            // before any derived constructor body, so overrides may rely only on what Initialize
            // has set.
            Initialize(runtimeEvent, mode, proj, tempPath);
        }

        /// <summary>
        /// Rows are only ever appended. The copy button is added last with a row span equal to the
        /// final row count, so it covers every row, including those added by InitializeOverride.
        /// </summary>
        public void Initialize(RuntimeEvent runtimeEvent,
            RuntimeEventControlMode mode,
            Project proj,
            string tempPath)
        {
            // Content is replaced on every call, so calling Initialize again rebuilds the card
            // from scratch.
            RuntimeEvent = runtimeEvent;
            Mode = mode;
            _proj = proj;
            _tempPath = tempPath;

            // Create basic controls

            Grid grd = new Grid { Margin = new Thickness(3) };
            // Column 0 holds the icon, column 1 stretches for text and extra rows, and column 2
            // holds the copy button.
            WpfUtil.AddGridColumns(grd,
                GridLength.Auto,
                new GridLength(1, GridUnitType.Star),
                GridLength.Auto);
            WpfUtil.AddGridRow(grd);

            // Warnings get the warning brushes; every other event type gets the error brushes.
            Content = runtimeEvent is Warning ?
                ControlFactories.CreateBorder(grd,
                    "WarningBackgroundBrush",
                    "WarningBorderBrush") :
                ControlFactories.CreateBorder(grd,
                    "ErrorBackgroundBrush",
                    "ErrorBorderBrush");

            // Add error text

            WpfUtil.AddToGrid(
                ControlFactories.CreateImage(Image,
                    horizontalAlignment: HorizontalAlignment.Left,
                    verticalAlignment: VerticalAlignment.Top,
                    margin: new Thickness(5, 7, 5, 5)),
                grd,
                0,
                0,
                1,
                1);

            TextBlock tblText = ControlFactories.CreateTextBlock(
                RuntimeEvent.Message,
                new Thickness(5, 7, 5, 5),
                HorizontalAlignment.Stretch,
                VerticalAlignment.Top,
                true,
                true);

            // Caps the message at 45 units high in the sidebar so long messages do not stretch the
            // card.
            if (Mode == RuntimeEventControlMode.Sidebar)
            {
                tblText.MaxHeight = 45;
            }

            WpfUtil.AddToGrid(tblText, grd, 1, 0, 1, 1);

            // Add location section 

            bool showLocation = HelperUtil.IsOneOf(Mode,
                    RuntimeEventControlMode.ErrorsDialog,
                    RuntimeEventControlMode.Launcher)
                && RuntimeEvent.Location != null;
            bool inProject = RuntimeEvent.IsInProject(_proj);

            // The extra row appears when a location is to be shown or the event belongs to another
            // project. For example, in the sidebar an event from a different project shows its
            // project link but no location.
            if (showLocation || !inProject)
            {
                WpfUtil.AddGridRow(grd);

                // Nested two-column grid: captions in column 0, values in column 1, and one row
                // per shown item.
                Grid grdLocation = new Grid();
                WpfUtil.AddGridColumns(grdLocation,
                    GridLength.Auto,
                    new GridLength(1, GridUnitType.Star));
                WpfUtil.AddToGrid(grdLocation, grd, 1, grd.RowDefinitions.Count - 1);

                if (showLocation)
                {
                    WpfUtil.AddGridRow(grdLocation);

                    // Location caption

                    WpfUtil.AddToGrid(
                        ControlFactories.CreateTextBlock("Location:",
                            new Thickness(5),
                            verticalAlignment: VerticalAlignment.Center),
                        grdLocation,
                        0,
                        0);

                    // Location

                    if (RuntimeEvent.Location is NavigableLocation)
                    {
                        // Only navigable locations become links, and the location itself is stored
                        // in the tag for lnkLocation_Click.
                        WpfUtil.AddToGrid(
                            ControlFactories.CreateHyperlinkLabel(RuntimeEvent.Location.Description,
                                new Thickness(0, 5, 5, 5),
                                lnkLocation_Click,
                                tag: RuntimeEvent.Location,
                                verticalAlignment: VerticalAlignment.Center),
                            grdLocation,
                            1,
                            0);
                    }
                    else
                    {
                        WpfUtil.AddToGrid(
                            ControlFactories.CreateTextBlock(RuntimeEvent.Location.Description,
                                new Thickness(0, 5, 5, 5),
                                HorizontalAlignment.Stretch,
                                VerticalAlignment.Center,
                                true,
                                true),
                            grdLocation,
                            1,
                            0);
                    }
                }

                // Project path

                if (!inProject || Mode == RuntimeEventControlMode.Launcher)
                {
                    // Inside this section the project row is shown for events outside the project
                    // or in launcher mode, and an empty path adds no row. The Count - 1 index puts
                    // it below the location row when both appear and at row 0 otherwise.
                    string projPath = RuntimeEvent.GetProjectPath();
                    if (!string.IsNullOrEmpty(projPath))
                    {
                        WpfUtil.AddGridRow(grdLocation);

                        // Project caption

                        WpfUtil.AddToGrid(
                            ControlFactories.CreateTextBlock("Project:",
                                new Thickness(5),
                                verticalAlignment: VerticalAlignment.Center),
                            grdLocation,
                            0,
                            grdLocation.RowDefinitions.Count - 1);

                        // Project

                        WpfUtil.AddToGrid(
                            ControlFactories.CreateHyperlinkLabel(FileSystemUtil.SafeGetFileName(projPath),
                                new Thickness(0, 5, 5, 5),
                                lnkProject_Click,
                                tag: projPath,
                                verticalAlignment: VerticalAlignment.Center),
                            grdLocation,
                            1,
                            grdLocation.RowDefinitions.Count - 1);
                    }
                }
            }

            // Event specialization

            InitializeOverride(grd);

            // Copy button

            WpfUtil.AddToGrid(
                ControlFactories.CreateImageButton(
                    ResourceHelper.GetImageSource("Query\\Copy"),
                    "Copy " + RuntimeEvent.GetType().Name.ToLower() + " to the Clipboard",
                    24,
                    24,
                    16,
                    16,
                    new Thickness(5, 3, 0, 5),
                    new Thickness(0),
                    click: btnCopy_Click),
                grd,
                2,
                0,
                1,
                grd.RowDefinitions.Count);
        }

        /// <summary>
        /// Read during Initialize, which runs inside the base constructor, so an override must not
        /// depend on derived constructor state.
        /// </summary>
        protected abstract ImageSource Image { get; }

        /// <summary>
        /// Set only by Initialize; ErrorControl reads it through its Error property.
        /// </summary>
        public RuntimeEvent RuntimeEvent { get; private set; }

        public RuntimeEventControlMode Mode { get; private set; }

        /// <summary>
        /// Hook for derived classes to append rows to the card grid; the default adds nothing.
        /// </summary>
        protected virtual void InitializeOverride(Grid gridContent)
        { }

        #region Event handlers

        /// <summary>
        /// In launcher mode, or for an event from another project, a navigable location opens in a
        /// new instance and handling stops. Otherwise an action or module location is looked up in
        /// _proj and a navigation request is raised. If the lookup returns null, the click does
        /// nothing.
        /// </summary>
        private void lnkLocation_Click(object sender, RoutedEventArgs e)
        {
            Location location = (Location)((HyperlinkLabel)sender).Tag;

            bool inProject = RuntimeEvent.IsInProject(_proj);

            if (Mode == RuntimeEventControlMode.Launcher || !inProject)
            {
                NavigableLocation navLoc = location as NavigableLocation;
                if (navLoc != null)
                {
                    OpenLocationInProject(navLoc);

                    return;
                }
            }

            ActionLocation actionLoc = location as ActionLocation;
            if (actionLoc != null)
            {
                // Action

                ActionBase action = actionLoc.FindAction(_proj);
                if (action != null)
                {
                    OnNavigateToActionRequest(action);
                }
            }
            else
            {
                ModuleLocation moduleLoc = location as ModuleLocation;
                if (moduleLoc != null)
                {
                    var module = moduleLoc.FindModule(_proj);
                    if (module != null)
                    {
                        OnNavigateToModuleRequest(module);
                    }
                }
            }
        }

        /// <summary>
        /// A module location supplies only the module name, leaving the table empty and the
        /// position at -1. An action location supplies module, table and position. Without a module
        /// name no state file is written and the project opens with null arguments.
        /// </summary>
        private void OpenLocationInProject(NavigableLocation location)
        {
            if (location == null)
            {
                return;
            }

            try
            {
                // Create input state object

                string strArgs = null;

                string moduleName = string.Empty;
                string tableName = string.Empty;
                int pos = -1;

                ModuleLocation moduleLoc = location as ModuleLocation;
                if (moduleLoc != null)
                {
                    moduleName = moduleLoc.ModuleName;
                }
                else
                {
                    ActionLocation actionLoc = location as ActionLocation;
                    if (actionLoc != null)
                    {
                        moduleName = actionLoc.ModuleName;
                        tableName = actionLoc.TableName;
                        pos = actionLoc.Position;
                    }
                }

                if (!string.IsNullOrEmpty(moduleName))
                {
                    InputState istate = new InputState();
                    istate.ModuleName = moduleName;
                    istate.TableName = tableName;
                    istate.ActionPosition = pos;

                    // Save input state to temporary file

                    string tempPath = Path.Combine(_tempPath, $"InputState {Guid.NewGuid()}");
                    // Each click writes its own GUID-named file in _tempPath before the open
                    // request is raised.
                    istate.SaveFile(tempPath);

                    // The generated file name contains a space, so the path given to
                    // WrapIfContains always contains the character it is asked to check.
                    strArgs = "/inputstate:" + StringUtil.WrapIfContains(tempPath, " ", "\"");
                }

                OnOpenProjectInNewInstanceRequest(location.ProjectPath, strArgs);
            }
            catch (Exception ex)
            {
                // Failures while building or saving the state, such as a null temp path rejected
                // by Path.Combine, end here instead of leaving the click handler.
                MessageBoxHelper.ErrorMessageBox("Can't open project:\r\n" + ex.Message, this);
            }
        }

        /// <summary>
        /// Opens the project stored in the link's tag without input state arguments; a missing path
        /// is ignored.
        /// </summary>
        private void lnkProject_Click(object sender, RoutedEventArgs e)
        {
            string path = (string)((HyperlinkLabel)sender).Tag;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            OnOpenProjectInNewInstanceRequest(path, null);
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The copied text comes from the event's own ToString, so its format is set by the
            // event type.
            ClipboardHelper.Copy(RuntimeEvent.ToString(), this);
        }

        #endregion

        #region Events

        public event ObjectEventHandler<ActionBase> NavigateToActionRequest;
        public event ObjectEventHandler<Module> NavigateToModuleRequest;
        /// <summary>
        /// The payload is the project path and the command-line arguments; the arguments are null
        /// when there is no input state to pass.
        /// </summary>
        public event ObjectEventHandler<Tuple<string, string>> OpenProjectInNewInstanceRequest;
        /// <summary>
        /// In this class it is raised only through OnOpenModuleRequest, which derived cards such as
        /// ErrorControl call when forwarding requests from their content.
        /// </summary>
        public event ObjectEventHandler<Tuple<string, InputState>> OpenModuleRequest;

        protected virtual void OnNavigateToActionRequest(ObjectEventArgs<ActionBase> e)
        {
            NavigateToActionRequest?.Invoke(this, e);
        }
        protected virtual void OnNavigateToActionRequest(ActionBase action)
        {
            OnNavigateToActionRequest(new ObjectEventArgs<ActionBase>(action));
        }

        protected virtual void OnNavigateToModuleRequest(ObjectEventArgs<Module> e)
        {
            NavigateToModuleRequest?.Invoke(this, e);
        }
        protected virtual void OnNavigateToModuleRequest(Module module)
        {
            OnNavigateToModuleRequest(new ObjectEventArgs<Module>(module));
        }

        protected virtual void OnOpenProjectInNewInstanceRequest(ObjectEventArgs<Tuple<string, string>> e)
        {
            OpenProjectInNewInstanceRequest?.Invoke(this, e);
        }
        protected virtual void OnOpenProjectInNewInstanceRequest(string projectPath, string args)
        {
            OnOpenProjectInNewInstanceRequest(new ObjectEventArgs<Tuple<string, string>>
                (new Tuple<string, string>(projectPath, args)));
        }

        protected virtual void OnOpenModuleRequest(ObjectEventArgs<Tuple<string, InputState>> e)
        {
            OpenModuleRequest?.Invoke(this, e);
        }

        #endregion
    }
}
