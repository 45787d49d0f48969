namespace Renmerix
{
    /// <summary>
    /// Handles exceptions related to a node.
    /// </summary>
    public delegate void OperationExceptionEventHandler(object sender, OperationExceptionEventArgs e);
}
