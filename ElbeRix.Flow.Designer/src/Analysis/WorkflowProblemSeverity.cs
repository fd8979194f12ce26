/*
 * Problem severities; blockers stop debug builds and, by default, runtime builds.
 */
namespace ElbeRix.Flow.Designer.Analysis
{
    public enum WorkflowProblemSeverity
    {
        Blocker,
        Warning
    }
}
