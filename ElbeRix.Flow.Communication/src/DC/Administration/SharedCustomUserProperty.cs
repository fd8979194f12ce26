/*
 * Carries one user's value for a custom property: the login, the property's name and type, the
 * value as a string, and the full SharedCustomProperty definition alongside.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedCustomUserProperty
    {
        public SharedCustomProperty CustomProperty { get; set; }
        public string Login { get; set; }
        public string Name { get; set; }
        public SharedCustomPropertyType Type { get; set; }
        public string Value { get; set; }
    }
}
