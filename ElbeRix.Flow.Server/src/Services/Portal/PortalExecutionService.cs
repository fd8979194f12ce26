/*
 * Carries out portal requests. It creates a server object inside an ambient transaction, runs a
 * workflow for a restored sitting with input built from the request, or runs a published workflow
 * under the login and password sent in the request. Each public method first restores the sitting
 * or resolves the workflow header, then hands the work to the helper, the admin server or the
 * workflow runner. GetTrinkets picks the input shape from which of Input and TableData are
 * present. The serializer is built once per service instance and reused by every call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Helpers;
using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.Services.Portal
{
    public class PortalExecutionService : IPortalExecutionService
    {
        private readonly NoneStatics _noneStatics;
        private readonly ISessionService _sessionService;
        private readonly IWorkflowRunnerService _workflowRunnerService;
        private readonly IWorkflowService _workflowService;
        private readonly IWorkflowAdminServer<ServerSitting> _workflowAdminServer;

        private readonly JsonTrinketSerializer _serializer;

        public PortalExecutionService(NoneStatics noneStatics,
            ISessionService sessionService,
            IWorkflowRunnerService workflowRunnerService,
            IWorkflowService workflowService,
            IWorkflowAdminServer<ServerSitting> workflowAdminServer)
        {
            _noneStatics = noneStatics;
            _sessionService = sessionService;
            _workflowRunnerService = workflowRunnerService;
            _workflowService = workflowService;
            _workflowAdminServer = workflowAdminServer;
            // The serializer is configured with the engine converter and is used only to read the
            // JSON in TableData.
            _serializer = new JsonTrinketSerializer(new JsonTrinketEngineConverter());
        }

        public async Task<Guid> CreateServerObject(SharedPortalWorkflow workflowModel)
        {
            var sitting = _sessionService.RestoreSittingOrThrow(workflowModel.SittingKey);

            // Enabled async flow lets the ambient transaction follow the awaited call; without it,
            // disposing the scope after an await can throw because the continuation may run on a
            // different thread.
            using (var ts = new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                var serverObject = await PortalHelpers.CreateServerObject(sitting, workflowModel, _workflowAdminServer).ConfigureAwait(false);

                // Complete is reached only when creation succeeds. If creation throws, the scope
                // is disposed without completing, and the transaction rolls back.
                ts.Complete();

                return serverObject;
            }
        }

        public async Task RunMachineWorkflowAsync(SharedPortalWorkflowExecution executionData)
        {
            var sitting = _sessionService.RestoreSittingOrThrow(executionData.SittingKey);

            var treasurer = _noneStatics.CreateTreasurer(sitting, null);
            var trinketSpace = GetTrinkets(executionData);

            // No connector authentication info is passed here. Only the request's external
            // credentials and access token go to the runner along with the built trinket space.
            await _workflowRunnerService.RunWorkflowAsync(
                sitting,
                executionData.WorkflowIdentity,
                executionData.LanguageCode,
                trinketSpace,
                treasurer,
                executionData.ExternalCredentials,
                Enumerable.Empty<Communication.DC.Authentication.SharedConnectorAuthenticationInfo>(),
                executionData.AccessToken).ConfigureAwait(false);
        }

        private ITrinketSpace GetTrinkets(SharedPortalWorkflowExecution executionData)
        {
            // When both are present, TableData becomes the base dictionary and the Input pairs are
            // wrapped as string trinkets in one record stored under "OperationInput". This branch
            // runs even when Input is empty, and it does not skip entries with null values.
            if (executionData.Input != null && executionData.TableData != null)
            {
                TrinketDictionary result = _serializer.Deserialize<TrinketDictionary>(executionData.TableData);
                var input = new RecordTrinket(executionData.Input.Keys, executionData.Input.Values.Select(StringTrinket.Create));

                result.Add("OperationInput", input);
                return result;
            }

            // An Input that is present but empty falls through. With no TableData it ends as
            // EmptyTrinketSpace. For example, Input {"a":"1","b":null} gives a dictionary holding
            // only "a".
            if (executionData.Input != null && executionData.Input.Count > 0)
            {
                // Input.Count is only an upper bound on the capacity, because entries with null
                // values are skipped.
                var dictionary = new System.Collections.Generic.Dictionary<string, Trinket>(executionData.Input.Count);
                foreach (var item in executionData.Input.Where(item => item.Value != null))
                {
                    dictionary.Add(item.Key, StringTrinket.Create(item.Value));
                }
                return TrinketDictionary.FromSafeDictionary(dictionary);
            }

            if (executionData.TableData != null)
            {
                return _serializer.Deserialize<TrinketDictionary>(executionData.TableData);
            }

            return EmptyTrinketSpace.Instance;
        }

        /// <summary>
        /// Input must be non-null here because its Count is read directly, and TableData is
        /// ignored. The run authenticates with login and password instead of restoring a sitting.
        /// </summary>
        public async Task RunWorkflowWithTransientUserAsync(SharedPortalWorkflowExecution executionData)
        {
            var dictionary = new System.Collections.Generic.Dictionary<string, Trinket>(executionData.Input.Count);
            foreach (var item in executionData.Input.Where(item => item.Value != null))
            {
                dictionary.Add(item.Key, StringTrinket.Create(item.Value));
            }
            var trinkets = TrinketDictionary.FromSafeDictionary(dictionary);

            // The header is resolved only to pass its Version to the runner.
            var header = _workflowService.GetPublishedWorkflowHeaderOrThrow(executionData.WorkflowIdentity);

            // The factory ignores both of its arguments and returns the same prebuilt dictionary
            // on every call. The run uses CancellationToken.None, so it cannot be cancelled.
            await _workflowRunnerService.RunWorkflowAsync(
                    executionData.Login,
                    executionData.Password,
                    header.Version,
                    (t, p) => trinkets,
                    executionData.LanguageCode,
                    System.Threading.CancellationToken.None)
                .ConfigureAwait(false);
        }
    }
}
