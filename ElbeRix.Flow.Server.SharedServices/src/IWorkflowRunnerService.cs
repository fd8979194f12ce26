/*
 * Runs workflow versions for a user in one of three ways: by login alone, by login and password
 * with cancellation, or by server sitting with explicit trinket data, treasurer, external
 * credentials and access token. Input builders receive a treasurer and a packing kit and return
 * the trinket space that the run starts from.
 */
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    public interface IWorkflowRunnerService
    {
        /// <summary>
        /// Unlike the password overloads, this one takes no cancellation token.
        /// </summary>
        Task<WorkflowRunnerResult<ITrinketSpace>> RunWorkflowAsync(string login, Guid workflowVersion, Func<ITreasurer, IPackingKit, ITrinketSpace> input, string languageCode);

        Task<WorkflowRunnerResult<ITrinketSpace>> RunWorkflowAsync(string login, string password, Guid workflowVersion, Func<ITreasurer, IPackingKit, ITrinketSpace> input, string languageCode, CancellationToken cancellationToken);

        /// <summary>
        /// Its result type also carries the treasurer, which the other overloads do not return.
        /// </summary>
        Task<WorkflowRunnerResultWithTreasurer<ITrinketSpace>> RunWorkflowAsyncWithoutAutoClean(string login, string password, Guid workflowVersion,
            Func<ITreasurer, IPackingKit, ITrinketSpace> input, string languageCode, CancellationToken cancellationToken);

        /// <summary>
        /// The last parameter, portletId, is null when omitted.
        /// </summary>
        Task<WorkflowRunnerResult<RecordTrinket>> RunWorkflowAsync(ServerSitting serverSitting, Guid workflowIdentifier, string languageCode, ITrinketSpace trinkets, ITreasurer treasurer,
            IEnumerable<SharedExternalCredential> externalCredentials, IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos, string accessToken, int? portletId = null);

        /// <remarks>Returns <see cref="Guid.Empty"/> if none is active</remarks>
        Guid GetActiveVersionOrEmptyAsync(Guid workflowServerObjectOrVersionId);
    }
}
