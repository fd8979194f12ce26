/*
 * Marks a licence that belongs to another installation as a violation. It is server-critical, so
 * its inherited Severity returns "Error".
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class LicenseNotForThisInstallation : LicenseViolationReason
    {
        public override string Description() => "The licence was issued for another installation.";
        public override bool IsServerCritical() => true;
    }
}
