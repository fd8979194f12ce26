using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>The current licence file and the previous month's usage file, as read for a licence download.</summary>
    public class LicenseFilesReadResult
    {
        public string LicenseFileReadResult { get; set; }
        public string UsageFileReadResult { get; set; }
    }
}
