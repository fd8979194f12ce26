/*
 * Kinds of tree update. The enum has no access modifier, so it is visible only inside this
 * assembly.
 */
namespace ElbeRix.Flow.Designer.Model
{
    enum TreeViewAction
    {
        Insert,
        Update,
        UpdateNode,
        Remove
    }
}
