/*
 * Shows an inline busy indicator only when work outlasts a short delay, and can hide other
 * controls while it is up and show them again afterwards. Show records the controls to hide, waits
 * the delay on a fresh cancellation token, then reveals itself. Hide or Cancel during that wait
 * cancels the token, so nothing appears. The _isShowingProgress flag and the visibility check stop
 * overlapping Show calls from starting a second wait, and Cancel clears the flag so the next Show
 * can run.
 */
using Renmerix.Util;
using Renmerix.CSContracts.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;

namespace Renmerix.Progress
{
    /// <summary>
    /// Interaction logic for ProgressIndicator.xaml
    /// </summary>
    internal partial class ProgressIndicator : UserControl
    {
        #region constants
        /// <summary>
        /// Milliseconds that Show waits before appearing.
        /// </summary>
        public const int DefaultDelay = 50;
        #endregion constants
        #region fields
        private CancellationTokenSource? _ctsProgress;
        private UIElement[]? _hideControls;
        private bool _isShowingProgress;
        #endregion fields

        #region constructor
        public ProgressIndicator()
        {
            InitializeComponent();            
            Text = string.Empty;
        }
        #endregion constructor

        #region properties
        public string Text
        {
            get => tbText.Text;
            set
            {
                tbText.Text = value;
                // An empty text hides the text block, so the constructor's empty assignment starts
                // the indicator with no visible caption.
                WpfUtil.SetVisibility(!string.IsNullOrEmpty(tbText.Text), tbText);

            }
        }
        #endregion properties

        #region public methods
        /// <summary>
        /// Because this is async void, callers regain control at the first await and are not told
        /// when, or whether, the indicator appeared.
        /// </summary>
        public async void Show(string text = "", int delay = DefaultDelay, UIElement[]? hideControls = null)
        {
            try
            {                
                if (Visibility == Visibility.Visible)
                    return;
                if (_isShowingProgress)
                    return;
                _isShowingProgress = true;
                _hideControls = hideControls;
                // An empty argument keeps whatever caption was set before.
                if (!string.IsNullOrEmpty(text))
                    Text = text;
                _ctsProgress = new CancellationTokenSource();
                // A Cancel during this wait makes Task.Delay throw OperationCanceledException,
                // which the first catch absorbs.
                await Task.Delay(delay, _ctsProgress.Token);

                // task was not cancelled
                if (!_ctsProgress.Token.IsCancellationRequested)
                {
                    WpfUtil.SetVisibility(true, this);
                    if (!CollectionUtil.IsListNullOrEmpty(_hideControls))
                        WpfUtil.SetVisibility(false, _hideControls);
                }  
            }
            catch (OperationCanceledException)
            {                
            }
            catch (Exception)
            {
            }
        }

        public void Hide(bool showHiddenControls = true)
        {
            Cancel();
            WpfUtil.SetVisibility(false, this);
            // Restores the controls remembered by the last Show; passing false leaves them hidden.
            if (showHiddenControls && !CollectionUtil.IsListNullOrEmpty(_hideControls))
                WpfUtil.SetVisibility(true, _hideControls);
        }

        public void Cancel()
        {
            _ctsProgress?.Cancel();
            // Clearing the flag lets the next Show start a new wait.
            _isShowingProgress = false;
        }

        #endregion public methods
    }
}
