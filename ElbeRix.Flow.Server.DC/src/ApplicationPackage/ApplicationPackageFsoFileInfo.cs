/*
 * Plain holder pairing a file path and its string data with the Guid of one version.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    public class ApplicationPackageFsoFileInfo
    {
        public string Data { get; set; }
        public string FilePath { get; set; }
        public Guid VersionId { get; set; }
    }
}
