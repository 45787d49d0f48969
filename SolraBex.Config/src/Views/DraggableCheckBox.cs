/*
 * Turns a press-and-move of the left button into one drag-start notification: a press stores the
 * point, a move with the button still down checks the distance against the helper's threshold of
 * 20 and 20, and a release drops the stored point. Handlers are added and removed through plain
 * methods.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Views
{
    /// <summary>
    /// Check box that reports a drag start once the left button is held and the mouse has moved
    /// far enough from the press point.
    /// </summary>
    internal sealed class DraggableCheckBox : CheckBox
    {
        private Point? dragStartPoint;
        private MouseEventHandler dragStarted;

        public DraggableCheckBox()
        {
            Style = (Style)FindResource("DraggableCheckBoxStyle");
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Center;
        }

        public void SetBorderBackground(Brush background)
        {
            // Builds the template first so the named border can be found; if the template has no
            // such border, nothing changes.
            ApplyTemplate();
            if (GetTemplateChild("PART_Border") is Border border)
            {
                border.Background = background;
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                dragStartPoint = e.GetPosition(this);
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            // Releasing the button ends the gesture, so a later move without a new press cannot
            // start a drag.
            dragStartPoint = null;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed
                && dragStartPoint.HasValue
                && ItemsHostHelper.ExceedsDragThreshold(dragStartPoint.Value, e.GetPosition(this), 20d, 20d))
            {
                // Cleared before raising, so one press reports at most one drag start; further
                // moves wait for a new press.
                dragStartPoint = null;
                OnDragStarted(e);
            }
        }

        public void AddDragStartedHandler(MouseEventHandler handler)
        {
            dragStarted += handler;
        }

        public void RemoveDragStartedHandler(MouseEventHandler handler)
        {
            dragStarted -= handler;
        }

        protected void OnDragStarted(MouseEventArgs e)
        {
            dragStarted?.Invoke(this, e);
        }
    }
}
