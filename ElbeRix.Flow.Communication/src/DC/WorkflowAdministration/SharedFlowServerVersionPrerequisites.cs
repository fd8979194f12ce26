/*
 * Declares no members of its own, and Empty returns a fresh instance on each call.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerVersionPrerequisites
    {
        public static SharedFlowServerVersionPrerequisites Empty() => new SharedFlowServerVersionPrerequisites();
    }
}
