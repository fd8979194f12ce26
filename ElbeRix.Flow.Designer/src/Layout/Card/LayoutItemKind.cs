/*
 * Kinds of item a card layout can hold.
 */
namespace ElbeRix.Flow.Designer.Layout.Card
{
    enum LayoutItemKind
    {
        Text,
        Image,
        Icon,
        Chip
    }
}
