/*
 * Shows an icon, a stretching line of text and a horizontal toolbar panel inside a rounded,
 * bordered three-column grid, and turns a left-button press followed by enough mouse movement into
 * a drag start. OnMouseDown records the press point, OnMouseMove compares each later position with
 * it, and OnMouseUp discards it, so that nullable point is the only state the three handlers
 * share.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Renmerix.Wpf.Common.Utils;

/// <summary>
/// Represents a visual control that displays an icon and a line of text next to a toolbar panel,
/// and that can be dragged by the mouse.
/// </summary>
internal sealed partial class DragHandleBorder : Border
{
    private readonly Grid _grid;
    private readonly Image _icon;
    private readonly TextBlock _text;
    private readonly ToolbarPanel _expander;
    private bool _isPending;
    private Point? _dragStart;
    private MouseEventHandler? _dragStarted;
    private EventHandler? _handler1;
    private EventHandler? _handler2;
    private EventHandler? _handler3;
    private EventHandler? _handler4;

    public DragHandleBorder()
    {
        AllowDrop = true;
        Background = (Brush)FindResource(ResourceLookup.rd(-1159784109));
        BorderThickness = new(1);
        CornerRadius = new(2);
        BorderBrush = (Brush)FindResource(ResourceLookup.rd(-1159784137));

        _grid = new Grid { AllowDrop = true };
        // Column 0 takes the icon's width, column 1 takes all leftover width for the text, and
        // column 2 is fixed at 58 units for the toolbar panel.
        WpfUtil.AddGridColumns(
            _grid,
            GridLength.Auto,
            new GridLength(1, GridUnitType.Star),
            new GridLength(58)
        );
        Child = _grid;

        // The icon starts with no image at 16 by 16 units, with margin on the left, top and bottom
        // only, so it sits flush against the text column.
        _icon = ControlFactory.Create((ImageSource?)null, 16, 16, new Thickness(5, 5, 0, 5), HorizontalAlignment.Left, VerticalAlignment.Center, null);
        _icon.AllowDrop = true;
        WpfUtil.AddToGrid(_icon, _grid, 0, 0);

        _text = ControlFactory.Create(string.Empty, new Thickness(5), HorizontalAlignment.Stretch, VerticalAlignment.Center, false, true, false, null, null);
        _text.AllowDrop = true;
        WpfUtil.AddToGrid(_text, _grid, 1, 0);

        _expander = new ToolbarPanel();
        _expander.SetOrientation(Orientation.Horizontal);
        _expander.Margin = new Thickness(5);
        // The same atk handler is hooked to both a mouse press and a keyboard focus change inside
        // the toolbar panel, and it is also passed to afj.
        _expander.PreviewMouseDown += atk;
        _expander.PreviewGotKeyboardFocus += atk;
        _expander.afj(atk);
        _expander.afl(atl);
        _expander.afn(atm);
        WpfUtil.AddToGrid(_expander, _grid, 2, 0);

        // Runs only after all three children are in the grid.
        SetIcon((ImageSource?)null);
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        // Runs on every press, whatever the button, before any drag tracking.
        atk(true);
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            // Only a left-button press records a start point, so other buttons can never begin a
            // drag.
            _dragStart = e.GetPosition(this);
        }
        // Marking the press handled stops it from bubbling further up the element tree.
        e.Handled = true;
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
        // Clearing the point on release means moving without a new press never starts a drag.
        _dragStart = null;
        base.OnMouseUp(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed && _dragStart is not null)
        {
            if (ItemsHostHelper.ExceedsDragThreshold(e.GetPosition(this), _dragStart.Value))
            {
                // The point is cleared before the drag is raised, so one press yields at most one
                // drag start, and later moves are ignored until the next press.
                _dragStart = null;
                OnDragStarted(e);
            }
        }
    }
}
