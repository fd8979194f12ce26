/*
 * Variations in which an icon resource can be supplied.
 */
namespace ElbeRix.Flow.Designer.IconPicker
{
    public enum IconResourceVariation
    {
        Normal,
        Background,
        Small
    }
}
