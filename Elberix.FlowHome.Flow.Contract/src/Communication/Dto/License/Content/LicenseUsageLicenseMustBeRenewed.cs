/*
 * Names the date before which the licence must be renewed. It keeps the default IsServerCritical
 * of false, so its Severity returns "Warning".
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class LicenseUsageLicenseMustBeRenewed : LicenseViolationReason
    {
        public DateTime ExpirationDate { get; set; }
        public override string Description() => "The licence must be renewed before " + ExpirationDate.ToShortDateString() + ".";
    }
}
