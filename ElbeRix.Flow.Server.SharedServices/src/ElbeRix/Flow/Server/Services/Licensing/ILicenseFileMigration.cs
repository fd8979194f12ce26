namespace ElbeRix.Flow.Server.Services.Licensing
{
  /// <summary>
  /// Copies a license file between the directories of two versions, but only when its name matches
  /// the one the current version uses.
  /// </summary>
  public interface ILicenseFileMigration
  {
    /// <summary>
    /// Migrates license files from <paramref name="oldLicenseFileDirectory"/> to <paramref name="newLicenseFileDirectory"/>.
    /// It will copy the license file if it exists with the same name that is used by the current version.
    /// </summary>
    /// <param name="oldLicenseFileDirectory">The license file directory from a previous version that you want to migrate from.</param>
    /// <param name="newLicenseFileDirectory">The license file directory for the current version you want to migrate to.</param>
    void MigrateLicenseFileIfNeeded(string oldLicenseFileDirectory, string newLicenseFileDirectory);
  }
}
