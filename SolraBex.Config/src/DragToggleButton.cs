using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

/// <summary>
/// Represents a toggle button that can be dragged by the mouse.
/// </summary>
internal partial class DragToggleButton : ToggleButton
{
    private Point? _dragStart;
    private MouseEventHandler? _dragStarted;

    /// <summary>
    /// Represents a toggle button that can be dragged by the mouse.
    /// </summary>
    public DragToggleButton()
    {
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            // The press point is recorded before the base handler runs, so the toggle behavior
            // sees the press unchanged.
            _dragStart = e.GetPosition(this);
        }

        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
        _dragStart = null;
        base.OnMouseUp(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed && _dragStart is not null)
        {
            if (ItemsHostHelper.ExceedsDragThreshold(e.GetPosition(this), _dragStart.Value))
            {
                _dragStart = null;
                // The button is checked before the drag is raised, so handlers see it already
                // checked.
                IsChecked = true;
                OnDragStarted(e);
            }
        }

        // Every mouse move is marked handled, whether or not a drag starts.
        e.Handled = true;
    }
}
