/*
 * Links a flow object's identifier and metadata to the Guid of its application package.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerFlowObject
    {
        public Guid ApplicationPackageId { get; set; }
        public Guid Identifier { get; set; }
        public SharedFlowServerObjectMetaData Metadata { get; set; }
    }
}
