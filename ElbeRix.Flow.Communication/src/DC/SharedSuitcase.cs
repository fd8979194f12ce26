/*
 * Describes a suitcase by identifier, title, icon and authentication definitions, with an update
 * interval in hours held as a plain int.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedSuitcase
    {
        public List<SharedClientAuthenticationDefinition> AuthenticationDefinitions { get; set; }
        public string IconIdentifier { get; set; }
        public Guid Identifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public int UpdateIntervalHours { get; set; }
    }
}
