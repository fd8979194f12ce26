/*
 * Validation outcome of a connector: error and warning messages as arrays, which stay null unless
 * they are set.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorValidationResults
    {
        public string[] Errors { get; set; }
        public string[] Warnings { get; set; }
    }
}
