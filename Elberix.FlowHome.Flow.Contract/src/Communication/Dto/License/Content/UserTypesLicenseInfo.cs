/*
 * Holds the licensed and used counts for one user type, both as text.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class UserTypesLicenseInfo
    {
        public string Licensed { get; set; }
        public string Type { get; set; }
        public string Used { get; set; }
    }
}
