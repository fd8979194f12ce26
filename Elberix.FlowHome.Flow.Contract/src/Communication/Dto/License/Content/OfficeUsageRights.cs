using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>Usage rights of an Office (connector) licence.</summary>
    public class OfficeUsageRights
    {
        public string InstallationType { get; set; }
    }
}
