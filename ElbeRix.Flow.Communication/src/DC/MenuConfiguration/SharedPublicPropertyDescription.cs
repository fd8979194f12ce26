/*
 * Pairs a variable's name with its multilingual display name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedPublicPropertyDescription
    {
        public SharedMultilanguageString DisplayName { get; set; }
        public string VariableName { get; set; }
    }
}
