using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License.Interfaces
{
    /// <summary>
    /// Reads a licence certificate from a file or from signed data; T is the usage-rights type
    /// carried in the contents, such as FlowServerUsageRights.
    /// </summary>
    public interface ILicenseCertificateFileReader
    {
        LicenseCertificateFile<T> GetLicenseCertificateFromFilePath<T>(string path) where T : new();
        LicenseCertificateFile<T> GetLicenseCertificateFromSignedData<T>(string signedData) where T : new();
    }
}
