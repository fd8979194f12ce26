/*
 * Kinds of designer panel, one member for each panel kind.
 */
namespace ElbeRix.Flow.Designer.Helpers
{
    public enum PanelType
    {
        Menus,
        Workflows,
        Connectors,
        Properties,
        Roles
    }
}
