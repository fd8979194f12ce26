/*
 * Has the same members and implicit values as the connector-side CheckinType enum, counting from
 * zero.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public enum SPCheckinType
    {
        MinorCheckIn,
        MajorCheckIn,
        OverwriteCheckIn
    }
}
