/*
 * Byte-backed file levels; explicit values put Checkout at 255, not right after Draft.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public enum FileLevel : byte
    {
        Published = 1,
        Draft = 2,
        Checkout = 255
    }
}
