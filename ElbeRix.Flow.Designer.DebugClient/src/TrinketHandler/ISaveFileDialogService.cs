namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    /// <summary>
    /// Lets the save dialog be replaced so handlers do not open Windows Forms UI directly.
    /// </summary>
    public interface ISaveFileDialogService
    {
        /// <summary>
        /// Show dialog base for saving files.
        /// </summary>
        /// <param name="defaultFilename">An instance of filename returned by the dialog.</param>
        /// <returns>Filename selected by user.</returns>
        string ShowDialog(string defaultFilename);
    }
}
