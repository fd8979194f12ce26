/*
 * Connector-side enum of page customization states, with implicit values starting at zero.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public enum CustomizedPageStatus 
    {
        None,
        Uncustomized,
        Customized
    }
}
