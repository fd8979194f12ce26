using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>File names of the licence and of the monthly usage files.</summary>
    public static class LicenseConfiguration
    {
        public const string LicenseFileName = "Flow.License";
        public const string CurrentLicenseUsageFileName = "CurrentMonth.LicenseUsage";
        public const string PreviousLicenseUsageFileName = "PreviousMonth.LicenseUsage";
    }
}
