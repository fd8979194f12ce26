/*
 * Holds the name of a client type and whether the licence allows it, as text.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class ClientsLicenseInfo
    {
        public string Allowed { get; set; }
        public string Name { get; set; }
    }
}
