/*
 * Violation severities, ordered Info, Warning, Critical.
 */
namespace ElbeRix.Flow.Designer.Controls
{
    public enum ViolationSeverity
    {
        Info,
        Warning,
        Critical
    }
}
