#nullable enable
namespace Renmerix
{
    /// <summary>
    /// Handles exceptions (reaction is different depending on current source).
    /// </summary>
    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);
}
