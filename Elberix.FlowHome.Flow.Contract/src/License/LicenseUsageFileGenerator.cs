/*
 * Serializes a month's usage file as indented JSON with the shared licence settings, so the usage
 * file reader can read it back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public static class LicenseUsageFileGenerator
    {
        public static string GenerateLicenseUsageFileData<T>(LicenseUsageFile<T> file) where T : new() =>
            JsonConvert.SerializeObject(file, Formatting.Indented, LicenseSerialization.Settings);
    }
}
