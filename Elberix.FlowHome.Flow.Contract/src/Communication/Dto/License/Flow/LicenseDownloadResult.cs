/*
 * Outcome of a licence request: signed licence data on success, otherwise the generation error
 * text.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class LicenseDownloadResult
    {
        public string LicenseFileSignedDataOrNull { get; set; }
        public string LicenseGenerateErrorOrNull { get; set; }
    }
}
