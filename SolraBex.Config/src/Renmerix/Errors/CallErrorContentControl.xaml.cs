/*
 * Shows one call error: the parameters overridden for the call, a sentence naming any parameters
 * left at their defaults, and a button that opens the called location. The constructor fills the
 * layout once from the error and the current project. A click either raises OpenModuleRequest for
 * a module inside the current project, or raises OpenProjectInNewInstanceRequest with the called
 * project path and an optional argument naming an input state file saved in the temp folder.
 * CreateInputState builds that input state from overridden parameter results or, when there are no
 * parameters, from the error's module or action location.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.InputState;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Locations;
using Renmerix.CSContracts.Logging;
using Renmerix.CSContracts.Parameters;
using Renmerix.CSContracts.Util;
using System;
using System.Windows;
using Microsoft.FSharp.Core;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

namespace Renmerix.Errors
{
    /// <summary>
    /// Call error content control.
    /// </summary>
    internal partial class CallErrorContentControl : UserControl
    {
        /// <summary>
        /// Starts empty and is replaced only by the three-argument constructor; OpenProject writes
        /// its input state files into this folder.
        /// </summary>
        private readonly string _tempPath = string.Empty;
        private readonly CallError _error;
        private readonly Project _proj;

        /// <summary>
        /// Occurs when an open project in new instance is requested.
        /// </summary>
        public event ObjectEventHandler<Tuple<string, string>> OpenProjectInNewInstanceRequest;

        /// <summary>
        /// Occurs when an open module is requested.
        /// </summary>
        public event ObjectEventHandler<Tuple<string, InputState>> OpenModuleRequest;

        /// <summary>
        /// Initializes a new instance of the CallErrorContentControl class.
        /// </summary>
        public CallErrorContentControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the CallErrorContentControl class.
        /// </summary>
        /// <param name="error">Error to show.</param>
        /// <param name="proj">Current project.</param>
        /// <param name="tempPath">Location of the temporary path folder.</param>
        public CallErrorContentControl(CallError error, Project proj, string tempPath) : this()
        {
            // These three fields are the state that the click handler, OpenProject and
            // CreateInputState read later.
            _error = error;
            _proj = proj;
            _tempPath = tempPath;

            // The parameters heading and its scroll area are shown only when the error carries
            // parameters.
            WpfUtil.SetVisibility(_error.HasParameters,
                tbParameters, scrlParameters);

            if (_error.HasParameters)
            {
                ctlParameters.ItemsSource = _error.OverriddenParameters;

                // The heading's current text is used as a format pattern; its {0} placeholder
                // becomes the module name when the called location is in this project, otherwise
                // the called project's file name.
                if (_error.IsInProject(proj))
                {
                    tbParameters.Text = string.Format(tbParameters.Text, _error.CalledLocation.ModuleName);
                }
                else
                {
                    // Path.GetFileName keeps only the last path segment, e.g. C:\work\Sales.proj
                    // gives Sales.proj.
                    string projectName = Path.GetFileName(_error.CalledLocation.ProjectPath);
                    tbParameters.Text = string.Format(tbParameters.Text, projectName);
                }
            }

            // Shown only for a non-empty default list; GetDefaultParametersString returns an empty
            // string in the other case anyway.
            WpfUtil.SetVisibility(!_error.DefaultParameters.IsListNullOrEmpty(),
                tbDefaultParameters);
            tbDefaultParameters.Text = GetDefaultParametersString(_error
                .DefaultParameters);

            // Without a called location the button keeps its markup text and the click handler
            // does nothing.
            if (_error.CalledLocation != null)
            {
                // Uses the same IsInProject test as btnOpen_Click, so the label always matches the
                // action a click takes.
                btnOpen.Text = _error.CalledLocation.IsInProject(_proj) ? "Open module" : "Open project";
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (_error.CalledLocation != null)
            {
                if (_error.CalledLocation.IsInProject(_proj))
                {
                    OpenModule();
                }
                else
                {
                    OpenProject();
                }
            }
        }

        /// <summary>
        /// Exceptions from building or saving the input state, or from the event's handlers, are
        /// caught and shown in a message box.
        /// </summary>
        private void OpenProject()
        {
            try
            {
                // An empty argument string is sent when there is no input state to hand over.
                string inputStateArgs = string.Empty;

                InputState inputState = CreateInputState();
                if (inputState != null)
                {
                    // A new GUID per call gives each saved file a distinct name; the name always
                    // contains a space, and WrapIfContains is given a space and a quote character
                    // for that case.
                    string inputStateFilePath = Path.Combine(_tempPath,
                        string.Format("InputState {0}", Guid.NewGuid()));
                    inputState.SaveFile(inputStateFilePath);
                    inputStateArgs = "/inputstate:" + StringUtil.
                        WrapIfContains(inputStateFilePath, " ", "\"");
                }

                OnOpenProjectInNewInstanceRequest(_error.CalledLocation.ProjectPath, inputStateArgs);
            }
            catch (Exception e)
            {
                MessageBoxHelper.ErrorMessageBox("Can't open project:\r\n" + e.Message, this);
            }
        }

        /// <summary>
        /// Raises an in-window module open unless the hosting ErrorControl is in Launcher mode,
        /// where it falls back to opening the project in a new instance. The input state passed
        /// with the request may be null.
        /// </summary>
        private void OpenModule()
        {
            if (RuntimeEventControlMode != RuntimeEventControlMode.Launcher)
            {
                OnOpenModuleRequest(_error.CalledLocation.ModuleName,
                    CreateInputState());
            }
            else
            {
                OpenProject();
            }
        }

        /// <summary>
        /// Returns null when nothing can be carried over: parameters exist but none has a result
        /// override, or there are no parameters and the location yields no module name. Example:
        /// three overridden parameters with only one override set give an input state with one
        /// InputParameter.
        /// </summary>
        private InputState CreateInputState()
        {
            if (_error.HasParameters)
            {
                InputState inputState = new InputState
                {
                    ModuleName = _error.CalledLocation.ModuleName
                };

                foreach (ParameterBase parameter in _error.OverriddenParameters)
                {
                    if (parameter.ResultOverride != FSharpOption<Renmerix.FSContracts.Cell>.None)
                    {
                        inputState.Parameters.Add(new InputParameter(parameter.Name,
                            parameter.ResultOverride.Value));
                    }
                }

                // An input state without parameters is dropped; the location branch is not tried
                // and null is returned.
                if (!inputState.Parameters.IsListNullOrEmpty())
                {
                    return inputState;
                }
            }
            else if (_error.Location is NavigableLocation)
            {
                var moduleName = string.Empty;
                var tableName = string.Empty;
                // -1 means no action position; it stays so for a module location.
                var actionPosition = -1;

                // A location that is neither a ModuleLocation nor an ActionLocation leaves
                // moduleName empty, so null is returned.
                var modLoc = _error.Location as ModuleLocation;
                if (modLoc != null)
                {
                    moduleName = modLoc.ModuleName;
                }
                else
                {
                    var actionLoc = _error.Location as ActionLocation;
                    if (actionLoc != null)
                    {
                        moduleName = actionLoc.ModuleName;
                        tableName = actionLoc.TableName;
                        actionPosition = actionLoc.Position;
                    }
                }

                if (!string.IsNullOrEmpty(moduleName))
                {
                    return new InputState
                    {
                        ModuleName = moduleName,
                        TableName = tableName,
                        ActionPosition = actionPosition
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the parent chain on every read, so RuntimeEventControlMode may search twice.
        /// </summary>
        private ErrorControl ErrorControl
        {
            get
            {
                return WpfUtil.FindParentByType<ErrorControl>(this);
            }
        }

        /// <summary>
        /// Falls back to ErrorsDialog when the control is not hosted inside an ErrorControl.
        /// </summary>
        private RuntimeEventControlMode RuntimeEventControlMode
        {
            get
            {
                if (ErrorControl != null)
                {
                    return ErrorControl.Mode;
                }
                else
                {
                    return RuntimeEventControlMode.ErrorsDialog;
                }
            }
        }

        /// <summary>
        /// Null or empty gives an empty string. One name: "A was not assigned…"; two: "A and B
        /// were…"; three: "A, B + 1 more parameter were…"; five: "A, B + 3 more parameters were…".
        /// </summary>
        private string GetDefaultParametersString(ParameterCollection defaultParameters)
        {
            if (!defaultParameters.IsListNullOrEmpty())
            {
                if (defaultParameters.Count == 1)
                {
                    return ContractsUtil.ParameterName(defaultParameters[0].Name) +
                        " was not assigned and kept its default value.";
                }
                else if (defaultParameters.Count == 2)
                {
                    return ContractsUtil.ParameterName(defaultParameters[0].Name) + " and " +
                        ContractsUtil.ParameterName(defaultParameters[1].Name) +
                        " were not assigned and kept their default values.";
                }
                else
                {
                    var moreParameters = defaultParameters.Count - 2 == 1 ?
                        "1 more parameter" : (string.Format("{0} more parameters", defaultParameters.Count - 2));

                    return ContractsUtil.ParameterName(defaultParameters[0].Name) + ", " +
                        ContractsUtil.ParameterName(defaultParameters[1].Name) + " + " +
                        moreParameters + " were not assigned and kept their default values.";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Called to raise the OpenProjectInNewInstanceRequest event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnOpenProjectInNewInstanceRequest(ObjectEventArgs<Tuple<string, string>> e)
        {
            // Nothing is raised when there are no subscribers.
            OpenProjectInNewInstanceRequest?.Invoke(this, e);
        }

        /// <summary>
        /// Called to raise the OpenProjectInNewInstanceRequest event.
        /// </summary>
        /// <param name="projectPath">Project to open.</param>
        /// <param name="args">Arguments to use with the new process.</param>
        protected virtual void OnOpenProjectInNewInstanceRequest(string projectPath, string args)
        {
            // Packs path and arguments into one tuple: Item1 is the project path, Item2 the
            // argument string.
            OnOpenProjectInNewInstanceRequest(new ObjectEventArgs<Tuple<string, string>>(
                new Tuple<string, string>(projectPath, args)));
        }

        /// <summary>
        /// Called to raise the OpenModuleRequest event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnOpenModuleRequest(ObjectEventArgs<Tuple<string, InputState>> e)
        {
            OpenModuleRequest?.Invoke(this, e);
        }

        /// <summary>
        /// Called to raise the OpenModuleRequest event.
        /// </summary>
        /// <param name="moduleName">Module to open.</param>
        /// <param name="inputState">The inputs for the event.</param>
        protected virtual void OnOpenModuleRequest(string moduleName, InputState inputState)
        {
            // Item1 is the module name and Item2 the input state, which may be null.
            OnOpenModuleRequest(new ObjectEventArgs<Tuple<string, InputState>>(
                new Tuple<string, InputState>(moduleName, inputState)));
        }
    }
}
