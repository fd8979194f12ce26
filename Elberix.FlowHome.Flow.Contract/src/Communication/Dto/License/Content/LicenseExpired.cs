/*
 * Marks an expired licence as a violation. It is server-critical, so its inherited Severity
 * returns "Error".
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class LicenseExpired : LicenseViolationReason
    {
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// The date uses the current culture's short date format.
        /// </summary>
        public override string Description() => "The licence expired on " + ExpirationDate.ToShortDateString() + ".";
        public override bool IsServerCritical() => true;
    }
}
