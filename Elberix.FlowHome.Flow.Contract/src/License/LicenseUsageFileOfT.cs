/*
 * Holds one month's usages; the list starts empty, so a new file reports no final usage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>The usages recorded for one month.</summary>
    public class LicenseUsageFile <T> where T : new()
    {
        /// <summary>
        /// Year and Month identify the month; the fallback files built by LicenseUsageFileReader
        /// leave both at 0.
        /// </summary>
        public int Year { get; set; }
        public int Month { get; set; }
        public List<LicenseUsage<T>> LicenseUsages { get; set; } = new List<LicenseUsage<T>>();
        public LicenseViolationReason ReadError { get; set; }
        public LicenseViolationReason ReadErrorDetectedInFileUpdate { get; set; }

        public bool ContainsFinalLicenseUsage() => LicenseUsages.Any(u => u.IsFinal);
    }
}
