/*
 * Connector-side enum of checkout kinds, with implicit values counting up from zero.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public enum CheckOutType 
    {
        Online,
        Offline,
        None
    }
}
