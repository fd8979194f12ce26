/*
 * Moves the license directory from an old location to a new one, at most once. Nothing happens if
 * the new directory already holds the license file or the old directory lacks it. Otherwise every
 * file under the old directory is copied into the new one and the old directory is deleted. A copy
 * failure is logged and rethrown as a generic exception, which leaves the old directory in place.
 * A delete failure is only logged, which leaves both copies on disk.
 */
using ElbeRix.Flow.Server.Services.Licensing;
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Elberix.FlowHome.Flow.Contract.License;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    public class LicenseFileMigration : ILicenseFileMigration
    {
        private ILogger Logger { get; }

        public LicenseFileMigration(ILogger logger)
        {
            Logger = logger;
        }

        public void MigrateLicenseFileIfNeeded(string oldLicenseFileDirectory, string newLicenseFileDirectory)
        {
            var newLicenseFilePath = Path.Combine(newLicenseFileDirectory, LicenseConfiguration.LicenseFileName);
            var oldLicenseFilePath = Path.Combine(oldLicenseFileDirectory, LicenseConfiguration.LicenseFileName);
            // The new path is checked first, so a finished migration is not repeated even if the
            // old file survived a failed delete.
            if(File.Exists(newLicenseFilePath))
            {
                return;
            }
            if (!File.Exists(oldLicenseFilePath))
            {
                return;
            }
            if (!Directory.Exists(newLicenseFileDirectory))
            {
                Directory.CreateDirectory(newLicenseFileDirectory);
            }
            try
            {
                foreach (var filePath in Directory.GetFiles(oldLicenseFileDirectory, "*.*", SearchOption.AllDirectories))
                {
                    // Each target path swaps the old directory string for the new one, and
                    // overwrite is true, so files already present in the target are replaced.
                    File.Copy(filePath, filePath.Replace(oldLicenseFileDirectory, newLicenseFileDirectory), true);
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, $"Copy old license files exception. Old license file path: '{oldLicenseFilePath}'.");
                throw new Exception("Copy old license files exception. Check logs.");
            }
            try
            {
                Directory.Delete(oldLicenseFileDirectory, true);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, $"Delete old license file exception. Old license file path: '{oldLicenseFilePath}'");
            }
        }
    }
}
