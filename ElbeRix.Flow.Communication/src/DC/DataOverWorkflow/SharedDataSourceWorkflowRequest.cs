/*
 * Asks for a data source workflow to run, with its id, input table, query settings, language,
 * global variables, credentials and cache flags.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.QuerySettings;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowRequest
    {
        public string AccessToken { get; set; }
        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
        public Dictionary<string, string> GlobalVariables { get; set; }
        /// <summary>
        /// Plain values; ToTableTrinket turns it into an in-memory table trinket, converting each
        /// cell with SimpleTrinket.ConvertToTrinket.
        /// </summary>
        public SharedTable Input { get; set; }
        public string LanguageCode { get; set; }
        public string OutputVariableName { get; set; }
        /// <summary>
        /// Nullable, so a request need not name a portlet.
        /// </summary>
        public int? PortletId { get; set; }
        public SharedQuerySettings QuerySettings { get; set; }
        public bool RefreshWorkflowCache { get; set; }
        public bool UseIndividualCache { get; set; }
        public Guid WorkflowIdentifier { get; set; }
    }
}
