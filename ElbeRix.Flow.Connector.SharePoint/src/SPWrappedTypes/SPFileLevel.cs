/*
 * Byte-backed, with the same explicit values as FileLevel, so Checkout is 255.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public enum SPFileLevel : byte
    {
        Published = 1,
        Draft = 2,
        Checkout = 255
    }
}
