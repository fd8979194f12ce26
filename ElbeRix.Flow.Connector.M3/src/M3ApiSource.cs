/*
 * Declares an M3 API source type that adds no members.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.M3
{
    public class M3ApiSource : IApiSource
    {
    }

}
