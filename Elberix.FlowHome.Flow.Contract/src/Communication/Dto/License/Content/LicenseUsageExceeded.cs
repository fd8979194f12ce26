/*
 * Marks a licensed count being exceeded as a violation. It is not server-critical, so its Severity
 * returns "Warning".
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class LicenseUsageExceeded : LicenseViolationReason
    {
        public string What { get; set; }
        public int Used { get; set; }
        public int Licensed { get; set; }
        /// <summary>
        /// For example, What "designers", Used 5 and Licensed 3 give "5 designers are in use, the
        /// licence allows 3."
        /// </summary>
        public override string Description() => $"{Used} {What} are in use, the licence allows {Licensed}.";
    }
}
