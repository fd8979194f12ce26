/*
 * Deserializes a month's usage file with the shared licence settings and never throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>Reads usage files; a missing or unreadable file gives an empty file with its read error.</summary>
    public class LicenseUsageFileReader
    {
        private readonly ILogger _logger;

        public LicenseUsageFileReader(ILogger logger)
        {
            _logger = logger;
        }

        public LicenseUsageFile<T> GetLicenseUsageFileFromFilePath<T>(string path) where T : new()
        {
            try
            {
                // An absent file, or a null path, gives an empty file with no read error, so a
                // missing file is not reported as an error.
                if (!File.Exists(path)) return new LicenseUsageFile<T>();
                return JsonConvert.DeserializeObject<LicenseUsageFile<T>>(File.ReadAllText(path), LicenseSerialization.Settings) ?? new LicenseUsageFile<T>();
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Reading licence usage file {0} failed", path);
                // Malformed JSON, a rejected type name or an IO error gives an empty file whose
                // ReadError holds the exception message.
                return new LicenseUsageFile<T> { ReadError = new LicenseFileReadError { Detail = ex.Message } };
            }
        }
    }
}
