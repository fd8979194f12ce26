/*
 * Property attribute naming another property by its name, kept as a string for later lookup.
 */
using System;

namespace ElbeRix.Flow.Designer
{
    [AttributeUsage(AttributeTargets.Property)]
    public class VariableStringScopeAttribute : Attribute
    {
        public VariableStringScopeAttribute(string scopePropertyName)
        {
            ScopePropertyName = scopePropertyName;
        }

        public string ScopePropertyName { get; private set; }
    }
}
