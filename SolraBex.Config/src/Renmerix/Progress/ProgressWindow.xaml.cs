/*
 * Small owned progress window that shows a message and, when a cancellation source is supplied, a
 * cancel button. It is either shown modally at once or scheduled through a timer. CancelShow marks
 * the show as abandoned, so a pending tick closes the window instead of showing it, and it also
 * closes the window if it is already open.
 */
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.Windows;
using System.Windows.Threading;

namespace Renmerix.Progress
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    internal partial class ProgressWindow : Window
    {        
        private DispatcherTimer? _timer;
        private bool _cancelShow;
        private readonly System.Threading.CancellationTokenSource? _cts;

        #region Constructor
        public ProgressWindow(string message, Window owner, System.Threading.CancellationTokenSource? cts = null)
        {
            Owner = owner;
            InitializeComponent();
            _cts = cts;
            ctlProgress.Text = message;
            // Without a token source there is nothing to cancel, so the button is hidden.
            WpfUtil.SetVisibility(_cts is not null, btnCancel);
        }
        #endregion Constructor

        #region handlers

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            WpfUtil.CenterOwner(this);
        }

        private void btnCancel_Click(object? sender, RoutedEventArgs e)
        {
            _cts?.Cancel();
            Close();
            // Raised after closing so subscribers such as the progress manager can release the
            // input they blocked.
            OnCanceled(EventArgs.Empty);
        }

        private void timer_Tick(object? sender, EventArgs e)
        {
            // A CancelShow that arrived before the tick turns the tick into a close.
            if (!_cancelShow)
                ShowDialog();
            else
                Close();
            _timer?.Stop();
        }
        #endregion handlers

        #region public methods
        public void ShowWithDelay(int delay)
        {
            // Hands timer_Tick to the factory-made timer; showing or closing is decided only when
            // it ticks.
            _timer = ControlFactories.CreateDispatcherTimer(delay, true, timer_Tick);
        }

        public void CancelShow()
        {
            _cancelShow = true;
            _timer?.Stop();
            Close();
        }
        #endregion public methods

        #region events
        public event EventHandler Canceled;
        protected virtual void OnCanceled(EventArgs e)
        {
            Canceled?.Invoke(this, e);
        }
        #endregion events        
    }
}
