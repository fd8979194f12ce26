/*
 * How data grid column content is fitted: clip, break or fit.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    public enum ColumnSizeMode
    {
        Clip,
        Break,
        Fit
    }
}
