/*
 * Owns the single application-wide progress window. ShowProgressWindow closes any earlier window,
 * blocks input on the main window and on floating tool windows, then shows a new window either
 * after a delay or at once as a modal dialog. HideProgressWindow undoes the blocking and closes
 * the window. The window's Canceled event calls HideProgressWindow, so the cancel button also
 * releases input.
 */
using System;
using System.Threading;
using System.Windows;

namespace Renmerix.Progress
{
    internal static class ProgressManager
    {
        private const int DefaultDelay = 500;
        static ProgressWindow? _wndProgress;

        // MainWindow should be set prior to calling ShowProgressWindow;
        public static Window MainWindow { get; set; }

        // need to block floating tool windows
        public static Action BlockFloatingToolWindowsCallback { get; set; }
        public static Action UnblockFloatingToolWindowsCallback { get; set; }

        public static void ShowProgressWindow(string message, CancellationTokenSource? cts = null, Window? owner = null, int delay = DefaultDelay)
        {
            if (_wndProgress is not null)
                _wndProgress.CancelShow();
            IAppMainWindow? appMainWindow = MainWindow as IAppMainWindow;
            // Input is blocked only when the main window implements IAppMainWindow.
            appMainWindow?.BlockInput();
            
            BlockFloatingToolWindowsCallback?.Invoke();
            
            if (owner is null)
                owner = MainWindow;
            _wndProgress = new ProgressWindow(message, owner, cts);
            _wndProgress.Canceled += (s, e) =>
            {
                HideProgressWindow();
            };
            // With a delay of 0 or less, ShowDialog is modal and does not return until the window
            // closes, so the caller waits here.
            if (delay > 0)
                _wndProgress.ShowWithDelay(delay);
            else
                _wndProgress.ShowDialog();
        }

        public static void HideProgressWindow()
        {
            IAppMainWindow? appMainWindow = MainWindow as IAppMainWindow;
            appMainWindow?.UnblockInput();

            UnblockFloatingToolWindowsCallback?.Invoke();
            if (_wndProgress is not null)
                _wndProgress.CancelShow();
            _wndProgress = null;
        }

        /// <summary>
        /// True from ShowProgressWindow until HideProgressWindow, whether or not the delayed window
        /// has appeared yet.
        /// </summary>
        public static bool IsInProgress => _wndProgress is not null;
    }
}
