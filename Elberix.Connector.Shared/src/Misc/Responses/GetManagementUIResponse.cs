/*
 * Carries a management UI package: the UI bytes with their file name and version, a flag that says
 * whether those bytes are compressed, additional files, and editor info. Its shape matches
 * GetTaskUIResponse.
 */
using System;
using System.Collections.Generic;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Shared.Misc.Responses
{
    public class GetManagementUIResponse : MiscOperationResponse
    {
        public List<AdditionalFile> AdditionalFiles { get; set; }
        public EditorInfo Editor { get; set; }
        public string FileName { get; set; }
        public bool IsCompressed { get; set; }
        public byte[] UIData { get; set; }
        public string Version { get; set; }
    }
}
