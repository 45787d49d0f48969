/// <summary>
/// Options: availability and handler of the closing commands.
/// </summary>
public sealed partial class OptionsViewModel
{
    /// <summary>
    /// CanApplyAndClose
    /// </summary>
    private bool CanApplyAndClose(object obj) => true;

    /// <summary>
    /// CanCancelAndClose
    /// </summary>
    private bool CanCancelAndClose(object obj) => true;

    /// <summary>
    /// CancelAndCloseExecuted: closes without saving; the edits made in the shared configuration
    /// are dropped with the program.
    /// </summary>
    private void CancelAndCloseExecuted(object obj)
    {
        m_dialogHost.Exit();
    }
}
