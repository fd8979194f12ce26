/*
 * Workflow instance rule, either multiple or single; the enum is marked Serializable.
 */
using System;

namespace ElbeRix.Flow.Designer
{
    [Serializable]
    public enum WorkflowInstanceRule
    {
        Multiple,
        Single
    }
}
