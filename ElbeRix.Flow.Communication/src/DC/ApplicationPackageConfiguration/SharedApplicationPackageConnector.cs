/*
 * Holds two connector names, one mapped and one new.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageConnector
    {
        public string MappedConnectorName { get; set; }
        public string NewConnectorName { get; set; }
    }
}
