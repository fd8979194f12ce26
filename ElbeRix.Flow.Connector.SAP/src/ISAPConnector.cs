/*
 * Extends the flow connector contract with an XML namespace and read-only configuration access.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.SAP
{
    public interface ISAPConnector : IFlowConnector
    {
        XNamespace Namespace { get; }
        IReadOnlyDictionary<string, string> Configuration { get; }
    }
}
