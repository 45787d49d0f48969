namespace Renmerix
{
    /// <summary>
    /// Describes what window opens when the typified text helper button '...' is clicked.
    /// </summary>
    internal enum TypifiedTextHelperType {
        /// <summary>
        /// The helper button is not displayed
        /// </summary>
        None,
        /// <summary>
        /// Will open file open dialog when button is click
        /// </summary>
        FilePath,

        /// <summary>
        /// Will open folder open dialog when button is click
        /// </summary>
        FolderPath,

        /// <summary>
        /// Will open date lookup dialog when button is click
        /// </summary>
        Date,

        /// <summary>
        /// Will open a context menu with picking options 
        /// </summary>
        Pick
    }
}
