/*
 * Holds a key with a lock status flag and a flag marking it as a master key.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageLockDetails
    {
        public string Key { get; set; }
        public bool LockStatus { get; set; }
        public bool MasterKey { get; set; }
    }
}
