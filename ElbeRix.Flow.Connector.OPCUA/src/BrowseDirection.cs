/*
 * Values for the direction argument of BrowseFromNode: Forward 0, Inverse 1, Both 2.
 */
namespace ElbeRix.Flow.Connector.OPCUA
{
    public enum BrowseDirection
    {
        Forward = 0,
        Inverse,
        Both
    };
}
