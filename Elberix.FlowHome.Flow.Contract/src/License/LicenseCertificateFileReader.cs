using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License.Interfaces;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>
    /// Reads licence certificates: signed data is JSON {"Data": base64 contents, "Signature": base64}.
    /// A certificate is only accepted when its signature verifies against the licence publisher's key;
    /// no such key is part of this installation, so every certificate comes back with a read error.
    /// </summary>
    public class LicenseCertificateFileReader : ILicenseCertificateFileReader
    {
        private readonly ILogger _logger;

        public LicenseCertificateFileReader(ILogger logger)
        {
            _logger = logger;
        }

        public LicenseCertificateFile<T> GetLicenseCertificateFromFilePath<T>(string path) where T : new()
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return new LicenseCertificateFile<T> { ReadError = new LicenseFileReadError { Detail = "no licence file" } };
            return GetLicenseCertificateFromSignedData<T>(File.ReadAllText(path));
        }

        public LicenseCertificateFile<T> GetLicenseCertificateFromSignedData<T>(string signedData) where T : new()
        {
            try
            {
                var signed = JsonConvert.DeserializeObject<Dictionary<string, string>>(signedData ?? string.Empty);
                if (signed == null || !signed.TryGetValue("Data", out var data) || !signed.TryGetValue("Signature", out var signature))
                    return new LicenseCertificateFile<T> { ReadError = new LicenseFileReadError { Detail = "not signed licence data" } };
                if (!Verify(Convert.FromBase64String(data), Convert.FromBase64String(signature)))
                    return new LicenseCertificateFile<T> { ReadError = new LicenseFileReadError { Detail = "the signature cannot be verified" } };
                return new LicenseCertificateFile<T> { Contents = JsonConvert.DeserializeObject<LicenseContents<T>>(Encoding.UTF8.GetString(Convert.FromBase64String(data))) };
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Reading licence data failed");
                return new LicenseCertificateFile<T> { ReadError = new LicenseFileReadError { Detail = ex.Message } };
            }
        }

        /// <summary>No publisher key is installed, so no signature verifies.</summary>
        private static bool Verify(byte[] data, byte[] signature) => false;
    }
}
