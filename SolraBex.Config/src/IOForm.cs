/*
 * Provides WPF base controls for editing actions and parameters. ActionEditorBase builds its
 * visual tree in its constructor, placing a StackPanel inside a scroll container inside a border
 * that becomes the control's Content, and leaves the creation of each editor to subclasses through
 * BuildEditor. BorderedPanel styles its inherited frame from application resources.
 * ParameterEditorBase keeps value, read-only and validation state in plain virtual members that
 * subclasses may override, and fills its label and note when a parameter is assigned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

internal abstract class ActionEditorBase : global::System.Windows.Controls.UserControl
{
    private global::Renmerix.CSContracts.Project project;

    /// <summary>Used to store visual controls for representing parameters and validations.</summary>
    private readonly global::System.Windows.Controls.Border border;

    private ActionEditContext editContext;
    private global::Renmerix.CSContracts.ObjectEventHandler<global::Renmerix.CSContracts.Actions.ActionBase> actionHandler;
    private global::Renmerix.CSContracts.ObjectEventHandler<global::Renmerix.CSContracts.Module> moduleHandler;
    private global::Renmerix.CSContracts.ObjectEventHandler<global::System.Tuple<string, string>> textPairHandler;
    private global::Renmerix.CSContracts.ObjectEventHandler<global::System.Tuple<string, global::Renmerix.CSContracts.InputState.InputState>> inputStateHandler;

    /// <summary>
    /// Subclasses decide which ProjectEditorBase to build for a runtime event, the shared edit
    /// context, the project and a name, so this base class never needs to know about concrete
    /// editor types.
    /// </summary>
    protected abstract ProjectEditorBase BuildEditor(global::Renmerix.CSContracts.Errors.RuntimeEvent runtimeEvent, ActionEditContext context, global::Renmerix.CSContracts.Project project, string name);

    private string title = string.Empty;
    private readonly global::System.Windows.Controls.StackPanel panel = new global::System.Windows.Controls.StackPanel();

    public ActionEditorBase() : base()
    {
        // The panel is built in its field initializer, which runs before this constructor body, so
        // it already exists when it is wrapped here; the two scroll bar settings are passed as
        // Disabled then Auto, in the order Wrap expects them.
        global::Views.ScrollContainer scroll = ControlFactory.Wrap((object)panel, false, default(global::System.Nullable<global::System.Windows.Thickness>), global::System.Windows.Controls.ScrollBarVisibility.Disabled, global::System.Windows.Controls.ScrollBarVisibility.Auto, (global::System.Windows.Media.Brush)null);
        // The scroll container is wrapped again in a border styled from two resource texts, and
        // the result is kept in the readonly field so it can be reached after construction.
        border = ControlFactory.Wrap((global::System.Windows.UIElement)scroll, ResourceLookup.GetText(-1159784109), ResourceLookup.GetText(-1159785081), default(global::System.Nullable<global::System.Windows.Thickness>), default(global::System.Nullable<global::System.Windows.Thickness>), default(global::System.Nullable<global::System.Windows.CornerRadius>), default(global::System.Nullable<global::System.Windows.Thickness>));
        // Setting Content last means the control shows the complete border, scroll and panel tree
        // in one step.
        base.Content = border;
    }
}
internal sealed class BorderedPanel : IconTextControl
{
    public BorderedPanel() : base()
    {
        // FindResource throws if a key is missing, so these resource keys must exist in the
        // control's resource scope by the time the constructor runs.
        this.SetIcon(StyleLookup.Find(ResourceLookup.GetText(-1159785930)));
        Frame.Background = (global::System.Windows.Media.Brush)FindResource(ResourceLookup.GetText(-1159785925));
        Frame.BorderBrush = (global::System.Windows.Media.Brush)FindResource(ResourceLookup.GetText(-1159785955));
        // This gives a uniform 1-unit outline and 5 units of inner spacing on all four sides, in
        // device-independent units.
        Frame.BorderThickness = new global::System.Windows.Thickness(1.0);
        Frame.Padding = new global::System.Windows.Thickness(5.0);
    }
}
internal abstract partial class ParameterEditorBase : global::System.Windows.Controls.UserControl
{
    private global::System.Windows.Controls.Border frame;
    private global::System.Windows.Controls.Grid layoutGrid;
    private AutoSizeTextBlock labelBlock;
    private AutoSizeTextBlock noteBlock;
    private bool showsLabel;
    private string value;
    private bool isReadOnly;
    private global::Renmerix.CSContracts.Parameters.ParameterCollection parameters;
    protected global::Renmerix.CSContracts.Parameters.ParameterBase parameter;
    private global::System.EventHandler valueChangedHandler;
    private string cachedText = string.Empty;

    protected ParameterEditorBase() : base()
    {
    }

    /// <summary>
    /// The default accepts every value and never calls the callback, so a subclass that needs real
    /// checks must override this method and decide itself when to invoke the callback.
    /// </summary>
    public virtual bool Validate(global::System.Action callback)
    {
        return true;
    }

    /// <summary>The text that is currently being represented within the visual control.</summary>
    public virtual string Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    /// <summary>Whether the visual control present should be non-editable.</summary>
    public virtual bool IsReadOnly
    {
        get
        {
            return isReadOnly;
        }
        set
        {
            isReadOnly = value;
        }
    }

    /// <summary>Allows for data that may be classified elsewhere as read-only to be modified before presentation.</summary>
    /// <param name="parameter">The parameter to have its additional data populated as appropriate.</param>
    public virtual void SetParameterForAdditionalData(global::Renmerix.CSContracts.Parameters.ParameterBase parameter)
    {
    }

    /// <summary>
    ///   <para>The parameter that should be used for the visual representation handled by this model.</para>
    ///   <para>A self-use property that sets the field <see cref="parameter"/> and then populates the label and the note of this control's parameter.</para>
    /// </summary>
    public virtual global::Renmerix.CSContracts.Parameters.ParameterBase Parameter
    {
        get
        {
            return parameter;
        }
        set
        {
            parameter = value;
            // A null parameter is still stored, but the label and note are not touched, so text
            // shown for the previous parameter stays on screen.
            if ((object)parameter != null)
            {
                // showsLabel is read at the moment of assignment, so it has to be set before
                // Parameter is assigned or the label is skipped for that parameter.
                if (showsLabel)
                {
                    SetLabel(parameter.DisplayName);
                }
                // When HasNote is false, SetNote is not called, so a note left from an earlier
                // parameter is not cleared by this setter.
                if (parameter.HasNote)
                {
                    SetNote(parameter.Note);
                }
            }
        }
    }
}
