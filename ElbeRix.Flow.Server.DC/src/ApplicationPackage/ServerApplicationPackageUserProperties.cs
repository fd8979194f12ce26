/*
 * Associates one user login with that user's custom property values inside one application
 * package, keyed by the package Guid.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    public class ServerApplicationPackageUserProperties
    {
        public Guid ApplicationPackageIdentifier { get; set; }
        public string UserLogin { get; set; }
        public List<SharedCustomUserProperty> UserProperties { get; set; }
    }
}
