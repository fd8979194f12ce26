/*
 * Property attribute carrying one flag, set by its constructor, for whether the subtask variable
 * scope applies.
 */
using System;

namespace ElbeRix.Flow.Designer
{


    [AttributeUsage(AttributeTargets.Property)]
    public class UseSubTaskVariableScopeAttribute : Attribute
    {
        public UseSubTaskVariableScopeAttribute(bool useSubtaskScope)
        {
            UseSubtaskScope = useSubtaskScope;
        }

        public bool UseSubtaskScope { get; private set; }
    }
}
