/*
 * A licence violation message with its severity as text.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseViolation
    {
        public string Message { get; set; }
        public string Severity { get; set; }
    }
}
