/*
 * Has the same members and implicit values as the connector-side CheckOutType enum.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public enum SPCheckOutType 
    {
        Online,
        Offline,
        None
    }
}
