/*
 * Abstract WPF button that watches left-button drags and raises BigMouseMove when the pointer
 * strays far enough from where the press began. The press point is recorded on mouse down and
 * checked on each move. It is cleared on mouse up or after firing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Renmerix.Util;

namespace Renmerix.Controls
{
    internal abstract class ButtonEx : Button
    {
        public const double DisabledButtonOpacity = 0.3;

        public const int BigMouseMoveDelta = 20;
        public event MouseEventHandler BigMouseMove;

        /// <summary>
        /// Null means no press is being tracked, so moves without a recorded press are ignored.
        /// </summary>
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
                Point ptCurrentMove = e.GetPosition(this);
                if (ControlsUtil.IsBigMouseMove(_ptStartMove.Value, ptCurrentMove, BigMouseMoveDelta, BigMouseMoveDelta))
                {
                    // Clearing before raising limits the event to one per press; a new mouse down
                    // is needed before it can fire again.
                    _ptStartMove = null;
                    OnBigMouseMove(e);
                }
            }

            base.OnMouseMove(e);
        }

        protected virtual void OnBigMouseMove(MouseEventArgs e)
        {
            BigMouseMove?.Invoke(this, e);
        }
    }
}
