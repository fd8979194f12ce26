/*
 * Has the same members and implicit values as the connector-side CustomizedPageStatus enum,
 * starting at zero.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public enum SPCustomizedPageStatus 
    {
        None,
        Uncustomized,
        Customized
    }
}
