/*
 * Connector-side enum of check-in kinds, with implicit values counting up from zero.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public enum CheckinType
    {
        MinorCheckIn,
        MajorCheckIn,
        OverwriteCheckIn
    }
}
