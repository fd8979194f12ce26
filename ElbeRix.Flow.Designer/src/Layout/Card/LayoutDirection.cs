/*
 * Direction in which card layout items are arranged.
 */
namespace ElbeRix.Flow.Designer.Layout.Card
{
    public enum LayoutDirection
    {
        Horizontal,
        Vertical
    }
}
