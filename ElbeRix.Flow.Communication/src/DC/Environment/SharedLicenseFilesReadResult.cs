/*
 * Carries the result of reading licence files as one serialized string.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseFilesReadResult
    {
        public string SerializedLicenseFilesReadResult { get; set; }
    }
}
