/*
 * Check box with the shared Renmerix style that works like ButtonEx through the preview mouse
 * events. It records where a left-button press starts and raises BigMouseMove once when a drag
 * moves far enough, as judged by ControlsUtil.IsBigMouseMove with BigMouseMoveDelta for both
 * directions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Renmerix.Util;

namespace Renmerix.Controls
{
    internal class CheckBoxEx : CheckBox
    {
        public CheckBoxEx()
        {
            // FindResource throws if the style key cannot be resolved, so the resource must be
            // reachable when the control is constructed.
            Style = (Style)FindResource("RenmerixCheckBoxStyle");

            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Center;
        }

        public const int BigMouseMoveDelta = 20;
        public event MouseEventHandler BigMouseMove;

        private Point? _ptStartMove;

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _ptStartMove = e.GetPosition(this);
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            // Dropping the start point ends tracking, so later moves with no new press raise
            // nothing.
            _ptStartMove = null;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed && _ptStartMove != null)
            {
                Point ptCurrentMove = e.GetPosition(this);
                if (ControlsUtil.IsBigMouseMove(_ptStartMove.Value, ptCurrentMove, BigMouseMoveDelta, BigMouseMoveDelta))
                {
                    // Reset before raising so one press yields at most one BigMouseMove.
                    _ptStartMove = null;
                    OnBigMouseMove(e);
                }
            }
        }

        protected virtual void OnBigMouseMove(MouseEventArgs e)
        {
            BigMouseMove?.Invoke(this, e);
        }
    }
}
