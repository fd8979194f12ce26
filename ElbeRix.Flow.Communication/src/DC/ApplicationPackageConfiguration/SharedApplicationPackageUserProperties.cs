/*
 * Lists one user's custom property values for a single application package, given by id and name.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageUserProperties
    {
        public Guid ApplicationPackageId { get; set; }
        public string ApplicationPackageName { get; set; }
        public List<SharedCustomUserProperty> UserProperties { get; set; }
    }
}
