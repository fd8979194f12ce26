/*
 * Replaces the licence file on disk with signed data received from FlowHome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Flow.Home.Client.License
{
    /// <summary>Writes downloaded licence data over the licence file.</summary>
    public class LicenseClientHelper
    {
        private readonly ILogger _logger;

        public LicenseClientHelper(ILogger logger)
        {
            _logger = logger;
        }

        public void OverrideLicenseFile(string licenseFileSignedData, string licenseFilePath)
        {
            // A bare file name has no directory part, so nothing is created and the file is
            // written relative to the current directory.
            var directory = Path.GetDirectoryName(licenseFilePath);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            // Overwrites any existing file; null data writes an empty file.
            File.WriteAllText(licenseFilePath, licenseFileSignedData ?? string.Empty);
            _logger?.LogInformation("Licence file {0} replaced", licenseFilePath);
        }
    }
}
