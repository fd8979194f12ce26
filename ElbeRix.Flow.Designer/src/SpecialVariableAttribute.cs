/*
 * Property attribute that carries any number of variable names, given as constructor arguments and
 * kept as passed.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SpecialVariableAttribute : Attribute
    {
        public SpecialVariableAttribute(params string[] variableNames)
        {
            VariableNames = variableNames;
        }

        public IEnumerable<string> VariableNames { get; private set; }
    }
}
