/*
 * Posts demo licence key and extension requests to FlowHome through the inherited Post, one
 * operation per method, with the endpoint named after the method.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    /// <summary>Asks FlowHome for demo licence keys and extensions.</summary>
    public class RemoteLicenseWrapper : FlowHomeRemoteClient
    {
        /// <summary>
        /// Address and logger go to the base; an empty address makes every call return a failure
        /// response instead of throwing.
        /// </summary>
        public RemoteLicenseWrapper(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
        {
        }

        /// <summary>
        /// Callers check IsFailure, because the answer is handed back as FlowHome sent it, without
        /// unwrapping into a result.
        /// </summary>
        public FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskDemoFlowServerLicenseKey(FlowHomeAskOnPremiseDemoLicenseKeyRequest request) =>
            Post<FlowHomeAskDemoLicenseKeyResponse>("AskDemoFlowServerLicenseKey", request);

        public FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskAzureDemoFlowServerLicenseKey(FlowHomeAskAzureDemoLicenseKeyRequest request) =>
            Post<FlowHomeAskDemoLicenseKeyResponse>("AskAzureDemoFlowServerLicenseKey", request);

        public FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskDemoServerLicenseExtension(FlowHomeAskDemoLicenseExtensionRequest request) =>
            Post<FlowHomeAskDemoLicenseKeyResponse>("AskDemoServerLicenseExtension", request);
    }
}
