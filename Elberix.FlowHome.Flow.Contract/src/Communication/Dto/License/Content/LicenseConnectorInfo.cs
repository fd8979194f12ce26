using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>Whether the licence covers a connector, named by species, type or assembly.</summary>
    public class LicenseConnectorInfo
    {
        public string Species { get; set; }
        public string DisplayName { get; set; }
        public string ConnectorTypeName { get; set; }
        public string ConnectorAssemblyName { get; set; }
        public bool IsLicensed { get; set; }
    }
}
