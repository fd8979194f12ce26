using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>The licence file could not be read or verified; the server then runs without usage rights.</summary>
    public class LicenseFileReadError : LicenseViolationReason
    {
        public string Detail { get; set; }
        public override string Description() => string.IsNullOrEmpty(Detail) ? "The licence file could not be read." : "The licence file could not be read: " + Detail;
        public override bool IsServerCritical() => true;
    }
}
