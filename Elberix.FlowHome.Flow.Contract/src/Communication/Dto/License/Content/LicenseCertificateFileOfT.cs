using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>A licence certificate as read: its contents, or the error that kept it from being read.</summary>
    public class LicenseCertificateFile <T> where T : new()
    {
        public LicenseContents<T> Contents { get; set; }
        public LicenseViolationReason ReadError { get; set; }
    }
}
