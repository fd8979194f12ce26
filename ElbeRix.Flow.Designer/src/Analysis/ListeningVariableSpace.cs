/*
 * Wraps another variable space and reports each variable name it successfully resolves to a
 * callback. Every call is delegated to the inner space.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Analysis
{
    using System;
    using ElbeRix.Flow.Engine.Model.Variables;

    /// <summary>
    /// Only lookups notify. ContainsVariable and enumeration pass through without calling the
    /// callback.
    /// </summary>
    class ListeningVariableSpace : IVariableSpace
    {
        private readonly IVariableSpace _inner;
        private readonly Action<string> _resolveAction;

        public ListeningVariableSpace(IVariableSpace inner, Action<string> resolveAction)
        {
            _inner = inner;
            _resolveAction = resolveAction;
        }

        public WorkflowVariable GetVariable(string variableName)
        {
            var variable =_inner.GetVariable(variableName);
            // The callback runs after the inner lookup returns. If that lookup throws, the name is
            // not reported.
            _resolveAction(variableName);
            return variable;
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            var variable =_inner.GetVariableOrNull(variableName);
            // A name that cannot be found is not reported as resolved.
            if (variable != null)
            {
                _resolveAction(variableName);
            }
            return variable;
        }

        public bool ContainsVariable(string variableName)
        {
            return _inner.ContainsVariable(variableName);
        }

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _inner.GetEnumerator();
        }
    }
}
