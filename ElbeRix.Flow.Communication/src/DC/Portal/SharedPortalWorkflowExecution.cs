/*
 * Request to run one workflow from the portal: its identity, sitting key and language, input
 * values by name plus table data as a string, and the caller's access token, login, password and
 * external credentials.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalWorkflowExecution
    {
        public string AccessToken { get; set; }
        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
        public Dictionary<string, string> Input { get; set; }
        public string LanguageCode { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public Guid SittingKey { get; set; }
        public string TableData { get; set; }
        public Guid WorkflowIdentity { get; set; }
    }
}
