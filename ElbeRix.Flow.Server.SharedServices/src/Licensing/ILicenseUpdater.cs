namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    /// <summary>
    /// Fetches a licence from FlowHome when one is needed.
    /// </summary>
    public interface ILicenseUpdater
    {
        /// <summary>
        /// Checks if the license is present...or obtain it from FlowHome with stored token...
        /// </summary>
        bool DownloadLicenseIfNeeded();
    }
}
