/*
 * Shows a single clickable link inside a text block: one Hyperlink holding one Run. The LinkText
 * dependency property copies its value into that run. Click and KeyDown from the hyperlink are
 * raised again as this control's own events, with Space treated as a click. A left-button press
 * starts tracking the pointer, and BigMouseMove is raised once when the pointer has moved past a
 * threshold during that press.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Renmerix.Controls
{
    internal class HyperlinkLabel : TextBlockEx
    {
        /// <summary>
        /// Created in the constructor and added as the only inline; every event this control raises
        /// comes from it.
        /// </summary>
        readonly Hyperlink _hyperlink;
        readonly Run _run;

        /// <summary>
        /// Binds two-way by default, and OnLinkTextChanged copies each new value into the run.
        /// </summary>
        public static readonly DependencyProperty LinkTextProperty =
            DependencyProperty.Register("LinkText", typeof(string), typeof(HyperlinkLabel),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLinkTextChanged));

        public HyperlinkLabel()
        {
            Padding = new Thickness(0);

            _hyperlink = new Hyperlink();
            // The lambdas drop the hyperlink as sender, so OnClick and OnKeyDown raise the events
            // with this label as sender.
            _hyperlink.Click += (s, e) => OnClick(e);
            _hyperlink.KeyDown += (s, e) => OnKeyDown(e);
            _hyperlink.PreviewMouseDown += hyperlink_PreviewMouseDown;
            _hyperlink.PreviewMouseUp += hyperlink_PreviewMouseUp;
            _hyperlink.PreviewMouseMove += hyperlink_PreviewMouseMove;
            _run = new Run();
            _hyperlink.Inlines.Add(_run);
            Inlines.Add(_hyperlink);
        }

        /// <summary>
        /// Moves keyboard focus to the hyperlink inside the label rather than to the text block.
        /// </summary>
        public void Focus()
        {
            _hyperlink.Focus();
        }

        public Style LinkStyle
        {
            get => _hyperlink.Style;
            set => _hyperlink.Style = value;
        }

        #region BigMouseMove

        public const int BigMouseMoveDelta = 20;

        /// <summary>
        /// Where the current left-button press started; null when no press is being tracked.
        /// </summary>
        Point? _ptStartMove;

        void hyperlink_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                _ptStartMove = e.GetPosition(_hyperlink);
        }

        void hyperlink_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _ptStartMove = null;
        }

        void hyperlink_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Both thresholds are BigMouseMoveDelta. The start point is cleared before the event
            // is raised, so later moves in the same press raise nothing until the button is
            // pressed again.
            if (e.LeftButton == MouseButtonState.Pressed && _ptStartMove.HasValue && Util.ControlsUtil.IsBigMouseMove(_ptStartMove.Value, e.GetPosition(this), BigMouseMoveDelta, BigMouseMoveDelta))
            {
                _ptStartMove = null;
                OnBigMouseMove(e);
            }
        }

        public event MouseEventHandler? BigMouseMove;

        protected virtual void OnBigMouseMove(MouseEventArgs e)
        {
            BigMouseMove?.Invoke(this, e);
        }

        #endregion

        #region LinkText property

        static void OnLinkTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((HyperlinkLabel)obj).SetLinkText((string)args.NewValue);
        }

        public string LinkText
        {
            get => (string)GetValue(LinkTextProperty);
            set => SetValue(LinkTextProperty, value);
        }

        /// <summary>
        /// Writes the run directly without going through LinkTextProperty, so after a direct call
        /// GetLinkText and LinkText can return different values.
        /// </summary>
        public void SetLinkText(string value)
        {
            _run.Text = value;
        }

        public string GetLinkText()
        {
            return _run.Text;
        }
        #endregion

        #region Events

        public event RoutedEventHandler? Click;

        public event KeyEventHandler? KeyDown;

        protected virtual void OnClick(RoutedEventArgs e)
        {
            Click?.Invoke(this, e);
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            // Space is turned into a click and marked handled, so KeyDown subscribers never see
            // it; every other key goes to KeyDown unchanged.
            if (e.Key == Key.Space)
            {
                OnClick(e);
                e.Handled = true;
            }
            else
            {
                KeyDown?.Invoke(this, e);
            }
        }
        #endregion
    }
}
