/*
 * Lists the kinds of failure that an ErrorResponseMessage reports in its Code property.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared
{
    public enum ErrorCode
    {
        /// <summary>
        /// The values are implicit, so ConnectorLicenseLimitation is 0, and reordering the members
        /// renumbers all of them.
        /// </summary>
        ConnectorLicenseLimitation,
        ConnectorServiceNotRegistered,
        NoConnectorService,
        NoSynchronizationService,
        PayloadDeserializationError,
        PayloadError,
        ServiceNotRegistered,
        Unknown,
        Unspecified
    }
}
