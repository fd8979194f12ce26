/*
 * Declares the runtime's suitcase calls, generic over the sitting type: listing suitcases, packing
 * one into an instance with caller-supplied credentials and connector authentication, and fetching
 * one treasure of a packed instance, each result wrapped in FlowServerResponse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the suitcase calls of the runtime: implemented by the server, called through its HTTP handlers.</summary>
    public interface ISuitcaseRuntimeServer <TSitting>
    {
        Task<FlowServerResponse<IEnumerable<SharedSuitcase>>> GetSuitcases(TSitting sitting);
        Task<FlowServerResponse<SharedSuitcaseInstance>> PackSuitcaseAsync(TSitting sitting, Guid suitcaseIdentifier, IEnumerable<SharedExternalCredential> externalCredentials, IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos, bool allowSQLiteTables, string accessToken);
        /// <summary>
        /// Besides the SharedTreasure result, this call takes a writer callback that is handed a
        /// Stream.
        /// </summary>
        Task<FlowServerResponse<SharedTreasure>> GetSuitcaseTreasure(TSitting sitting, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Func<Stream, Task> writer);
    }
}
