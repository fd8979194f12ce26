/*
 * Contract for types that return an implementation object of a covariant type T.
 */
namespace ElbeRix.Flow.Connector.SharePoint
{
    interface IProvidesImplementation<out T>
    {

        T GetImplementation();
    }
}
