using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>A reason why the licence does not (fully) allow the current use.</summary>
    public abstract class LicenseViolationReason
    {
        public abstract string Description();
        public virtual string Severity() => IsServerCritical() ? "Error" : "Warning";
        public virtual bool IsServerCritical() => false;
    }
}
