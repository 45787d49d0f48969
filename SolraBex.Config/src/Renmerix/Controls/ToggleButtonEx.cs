/*
 * Records where a left press begins, and once the pointer moves far enough from that point while
 * held, checks the button and raises BigMouseMove. The event fires once per press, because the
 * start point is cleared at that moment and again on release.
 */
using System.Windows;
using Renmerix.Util;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Renmerix.Controls;

internal abstract class ToggleButtonEx : ToggleButton
{
    private Point? _ptStartMove;

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            _ptStartMove = e.GetPosition(this);
        }

        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
        _ptStartMove = null;
        base.OnMouseUp(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed && _ptStartMove != null)
        {
            // ControlsUtil.IsBigMouseMove decides the distance. Clearing the start point first
            // means further movement in the same press cannot raise the event again.
            if (ControlsUtil.IsBigMouseMove(e.GetPosition(this), _ptStartMove.Value))
            {
                _ptStartMove = null;
                IsChecked = true;
                OnBigMouseMove(e);
            }
        }
        base.OnMouseMove(e);
        // Every move is marked handled, including small ones.
        e.Handled = true;
    }

    public event MouseEventHandler BigMouseMove;

    protected virtual void OnBigMouseMove(MouseEventArgs e)
    {
        BigMouseMove?.Invoke(this, e);
    }
}
