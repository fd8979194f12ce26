using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedHandover
    {
        public string AccessToken { get; set; }
        public string AdditionalCredentials { get; set; }
        public string AlreadyStartedLocally { get; set; }
        public string ConnectorAuthenticationInfos { get; set; }
        public PackedContent DeliverableExecution { get; set; }
    }
}
