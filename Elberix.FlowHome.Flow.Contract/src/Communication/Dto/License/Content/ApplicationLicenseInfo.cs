/*
 * Holds the licensed and used counts of app users for one named application.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class ApplicationLicenseInfo
    {
        public int LicensedNumberOfAppUsers { get; set; }
        public string Name { get; set; }
        public int UsedNumberOfAppUsers { get; set; }
    }
}
