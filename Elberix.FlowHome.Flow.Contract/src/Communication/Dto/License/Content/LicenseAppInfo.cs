/*
 * Holds the number of app users the licence grants for one application, identified by Guid and
 * name.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class LicenseAppInfo
    {
        public Guid AppId { get; set; }
        public string AppName { get; set; }
        public int NumberOfAppUsers { get; set; }
    }
}
