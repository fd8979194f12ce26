/*
 * Compilation targets; the problems report applies its own blocking rule to each.
 */
namespace ElbeRix.Flow.Designer.Compilation
{
    public enum WorkflowCompilationTarget
    {
        Analysis,
        Debug,
        Runtime
    }
}
