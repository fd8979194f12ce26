/*
 * Preset data grid column sizes, from small to large.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    public enum ColumnSize
    {
        Small,
        Medium,
        Large
    }
}
