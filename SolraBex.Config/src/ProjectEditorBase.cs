using System;
using System.Windows.Controls;
using System.Windows.Media;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Actions;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.InputState;

/// <summary>
/// Represents a control related to a backend action.
/// </summary>
internal abstract partial class ProjectEditorBase : UserControl
{
    /// <summary>
    /// Each derived editor supplies its own image.
    /// </summary>
    protected abstract ImageSource GetImage();

    /// <summary>
    /// The caption text of this control.
    /// </summary>
    protected string Caption = string.Empty;

    private RuntimeEvent _actionEvent = default!;
    private ActionEditContext _context = default!;
    /// <summary>
    /// These are set by the constructor's helper; until then they hold default values despite being
    /// non-nullable.
    /// </summary>
    protected Project CurrentProject = default!;
    private ObjectEventHandler<ActionBase>? _actionChanged;
    private ObjectEventHandler<Module>? _moduleChanged;
    private ObjectEventHandler<Tuple<string, string>>? _textChanged;
    private ObjectEventHandler<Tuple<string, InputState>>? _inputStateChanged;

    /// <summary>
    /// Represents a control related to a backend action.
    /// </summary>
    public ProjectEditorBase(RuntimeEvent actionEvent, ActionEditContext config, Project project, string actionID)
    {
        // All four arguments are forwarded to one initialization helper.
        Initialize(actionEvent, config, project, actionID);
    }
}
