/*
 * A role that also records the id of its application package; its inherited Children stay plain
 * SharedRole.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageRole : SharedRole
    {
        public Guid ApplicationPackageID { get; set; }
    }
}
